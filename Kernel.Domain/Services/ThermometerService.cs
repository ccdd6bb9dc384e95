/*
 * Microbiology thermometer catalogue whose create, update, list and delete pass straight to the
 * shared catalogue operations. Update and Delete find the row by id_thermometer, and the update
 * copies the whole ThermometerViewModel onto it.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Thermometers;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Entities.Configuration.Micro;

namespace Kernel.Domain.Services;

public class ThermometerService : CatalogueService<Thermometer>, IThermometerService
{
    public ThermometerService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(CreateThermometerViewModel model) => Add(model);

    public Task Update(ThermometerViewModel model) => Change(model.id_thermometer, model);

    public Task<List<ThermometerViewModel>> List() => All<ThermometerViewModel>();

    public Task Delete(int id_thermometer) => Remove(id_thermometer);
}

/*
 * Antibiotic catalogue operations, each forwarding to the CatalogueService base: create, update by
 * id_mic_antibiotic, delete by id, and list as AntibioticViewModel.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Antibiotics;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Entities.Configuration.Micro;

namespace Kernel.Domain.Services.Micro;

public class AntibioticService : CatalogueService<Antibiotic>, IAntibioticService
{
    public AntibioticService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(AntibioticViewModel model) => Add(model);

    public Task Update(AntibioticViewModel model) => Change(model.id_mic_antibiotic, model);

    public Task<List<AntibioticViewModel>> List() => All<AntibioticViewModel>();

    public Task Delete(int id_antibiotic) => Remove(id_antibiotic);
}

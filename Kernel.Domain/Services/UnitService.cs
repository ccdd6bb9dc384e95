/*
 * Unit catalogue built on the shared catalogue operations, with update and delete addressed by
 * id_unit.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Units;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class UnitService : CatalogueService<Unit>, IUnitService
{
    public UnitService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// The added row is copied into a UnitViewModel and returned to the caller.
    /// </summary>
    public async Task<UnitViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<UnitViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_unit, model);

    public Task<List<UnitViewModel>> List() => All<UnitViewModel>();

    public Task Delete(int id_unit) => Remove(id_unit);
}

/*
 * Declares the unit catalogue operations: create returning the stored unit, update, list and
 * delete by id.
 */
using Kernel.Domain.DTO.Configuration.Units;

namespace Kernel.Domain.Interfaces;

public interface IUnitService
{
    Task<UnitViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<UnitViewModel>> List();
    Task Delete(int id_unit);
}

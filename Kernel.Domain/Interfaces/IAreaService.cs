/*
 * Area CRUD where create and update take the same AreaViewModel, and delete is by id.
 */
using Kernel.Domain.DTO.Configuration.Areas;

namespace Kernel.Domain.Interfaces;

public interface IAreaService
{
    Task Create(AreaViewModel model);
    Task Update(AreaViewModel model);
    Task<List<AreaViewModel>> List();
    Task Delete(int id_area);
}

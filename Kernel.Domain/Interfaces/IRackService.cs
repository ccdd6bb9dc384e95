/*
 * Racks are fetched by id or code, and FinishRack takes a previous rack id.
 */
using Kernel.Domain.DTO.Configuration.Racks;

namespace Kernel.Domain.Interfaces;

public interface IRackService
{
    Task Create(RackViewModel model);
    Task Update(RackViewModel model);
    Task<List<RackViewModel>> List();
    Task Delete(int id_rack);
    Task<RackViewModel> GetRackFromId(int id_rack);
    Task<RackViewModel> GetRackFromCode(string code);
    Task FinishRack(int id_previous_rack);
}

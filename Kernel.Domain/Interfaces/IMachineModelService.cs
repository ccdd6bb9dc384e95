/*
 * Machine models have two parallel operation sets. The local set covers create, update, delete, a
 * table list and a plain list, plus a lookup by branch id. The API set reuses the same create and
 * update view models and adds a status update.
 */
using Kernel.Domain.DTO.Apis.MachineModel;
using Kernel.Domain.DTO.Configuration.MachineModel;

namespace Kernel.Domain.Interfaces;

public interface IMachineModelService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_machine_model);
    Task<List<MachineModelTableViewModel>> ListTable();
    Task<List<MachineModelViewModel>> List();
    Task<List<GetMachineModelByCompanyModel>> GetMachineModelByBranchModel(int id_branch);
    Task CreateAPI(CreateViewModel model);
    Task UpdateAPI(UpdateViewModel model);
    Task UpdateStatusAPI(UpdateStatus model);
    Task DeleteAPI(int id_helen_machine_model);
    Task<List<MachineModelViewModelApi>> ListApi();
}

/*
 * Machines support local create, update, delete, list and CSV upload. A separate API set uses its
 * own view models, and DeleteApi takes a status model rather than an id.
 */
using Kernel.Domain.DTO.Apis.Machine;
using Kernel.Domain.DTO.Configuration.Machine;

namespace Kernel.Domain.Interfaces;

public interface IMachineService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_machine);
    Task<List<MachineViewModel>> List();
    Task UploadCsvMachine(UploadCsvModel model);
    Task CreateAPI(MachineCreateViewApi model);
    Task UpdateAPI(UpdateViewModelAPI model);
    Task DeleteApi(UpdateStatusMachineView model);
}

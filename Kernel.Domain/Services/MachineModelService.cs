/*
 * Maintains machine models through the inherited catalogue operations. One set of methods is keyed
 * by id_machine_model and an API set by id_helen_machine_model. Each create and update first
 * passes Free a predicate for rows that would clash by brand and model, and the API create also
 * checks the external id.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.MachineModel;
using Kernel.Domain.DTO.Configuration.MachineModel;
using Kernel.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class MachineModelService : SyncedCatalogueService<Kernel.Entities.Configuration.MachineModel>, IMachineModelService
{
    public MachineModelService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        await Free(x => x.brand == model.brand && x.model == model.model);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // The row being updated is excluded, so keeping its own brand and model is not treated as
        // a clash.
        await Free(x => x.brand == model.brand && x.model == model.model && x.id_machine_model != model.id_machine_model);
        await Change(model.id_machine_model, model);
    }

    public Task Delete(int id_machine_model) => Remove(id_machine_model);

    /// <summary>
    /// The machine count per model is a correlated subquery that runs in the same query.
    /// </summary>
    public Task<List<MachineModelTableViewModel>> ListTable() => _context.MachineModel.Select(x => new MachineModelTableViewModel
    {
        id_machine_model = x.id_machine_model, id_helen_machine_model = x.id_helen_machine_model, brand = x.brand, model = x.model,
        machines = _context.Machine.Count(m => m.id_machine_model == x.id_machine_model)
    }).ToListAsync();

    public Task<List<MachineModelViewModel>> List() => All<MachineModelViewModel>();

    /// <summary>
    /// Returns the models with at least one machine in the branch.
    /// </summary>
    public Task<List<GetMachineModelByCompanyModel>> GetMachineModelByBranchModel(int id_branch) =>
        All<GetMachineModelByCompanyModel>(x => _context.Machine.Any(m => m.id_branch == id_branch && m.id_machine_model == x.id_machine_model));

    public async Task CreateAPI(CreateViewModel model)
    {
        // A clash by external id or by brand and model is checked; either one alone counts.
        await Free(x => x.id_helen_machine_model == model.id_helen_machine_model || (x.brand == model.brand && x.model == model.model));
        await Add(model);
    }

    public Task UpdateAPI(UpdateViewModel model) => ChangeBy(x => x.id_helen_machine_model == model.id_helen_machine_model, model);

    public Task UpdateStatusAPI(UpdateStatus model) => SetActive(x => x.id_helen_machine_model == model.id_helen_machine_model, model.status);

    /// <summary>
    /// The API delete passes false to SetActive rather than calling Remove.
    /// </summary>
    public Task DeleteAPI(int id_helen_machine_model) => SetActive(x => x.id_helen_machine_model == id_helen_machine_model, false);

    /// <summary>
    /// Returns only the models that carry an external id.
    /// </summary>
    public Task<List<MachineModelViewModelApi>> ListApi() => AllWithStatus<MachineModelViewModelApi>(x => x.id_helen_machine_model != null);
}

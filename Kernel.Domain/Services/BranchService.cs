/*
 * Maintains branches from three sources: the local screens, a CSV upload, and API calls keyed by
 * id_helen_branch. Before each add or local update, Free is given the branches that would share
 * the code; for API creation, those sharing the id_helen_branch too. API deletes go through
 * SetActive with false instead of Remove.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.BranchesApi;
using Kernel.Domain.DTO.Configuration.Branches;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class BranchService : SyncedCatalogueService<Branch>, IBranchService
{
    public BranchService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        await Free(x => x.code == model.code);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // Leaving the branch itself out lets an update keep its own code.
        await Free(x => x.code == model.code && x.id_branch != model.id_branch);
        await Change(model.id_branch, model);
    }

    public Task Delete(int id_branch) => Remove(id_branch);

    public Task<List<BranchViewModel>> List() => All<BranchViewModel>();

    public Task<List<BranchCommercialLineViewModel>> ListBranchCommercialLine(int id_commercial_line) => All<BranchCommercialLineViewModel>(x => x.id_commercial_line == id_commercial_line);

    public async Task<BranchViewModel> GetBranchById(int id_branch) => (await Find(id_branch)).Copy<BranchViewModel>();

    // A branch is incomplete while it has no commercial line, address, phone, e-mail or person in charge.
    public Task<int> GetBranchesImcomplete() => _context.Branch.CountAsync(x => x.id_commercial_line == null || string.IsNullOrEmpty(x.address)
        || string.IsNullOrEmpty(x.number_phone) || string.IsNullOrEmpty(x.email) || string.IsNullOrEmpty(x.name_responsible));

    // Columns: code, name, address, colony, cp, number_phone, email, name_responsible. A known code updates its branch.
    public async Task UploadBranchCsv(IFormFile file)
    {
        // Each row's fields come with its line number, which the error message reports.
        foreach (var (f, line) in await CsvRows.Read(file, 8))
        {
            // This throws before SaveChangesAsync, so this call saves nothing from the file.
            if (!int.TryParse(f[4], out var cp)) throw new KernelConflictException($"Line {line}: the postal code is not a number");
            // An existing code is updated in place and an unknown one is added as a tracked
            // Branch; the tuple assignment below fills both alike.
            var branch = await _context.Branch.FirstOrDefaultAsync(x => x.code == f[0]) ?? _context.Branch.Add(new Branch { code = f[0] }).Entity;
            (branch.name, branch.address, branch.colony, branch.cp, branch.number_phone, branch.email, branch.name_responsible) = (f[1], f[2], f[3], cp, f[5], f[6], f[7]);
        }
        // A single save covers the whole file.
        await _context.SaveChangesAsync();
    }

    public async Task CreateAPI(CreateViewModelApi model)
    {
        await Free(x => x.id_helen_branch == model.id_helen_branch || x.code == model.code);
        await Add(model);
    }

    public Task UpdateAPI(UpdateViewModelApi model) => ChangeBy(x => x.id_helen_branch == model.id_helen_branch, model);

    public Task DeleteAPI(int id_helen_branch) => SetActive(x => x.id_helen_branch == id_helen_branch, false);

    public Task<List<BranchViewModelApi>> ListApi() => All<BranchViewModelApi>(x => x.id_helen_branch != null);

    /// <summary>
    /// Unlike ListApi, there is no filter here, so branches without an id_helen_branch are
    /// included.
    /// </summary>
    public Task<List<BranchViewModelApi>> ListLocalStorage() => All<BranchViewModelApi>();
}

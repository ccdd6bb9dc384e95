/*
 * Keeps commercial lines in two ways. The local methods work by id_commercial_line, while the API
 * methods find lines by id_dalvetix_commercial_line. Both create paths pass a key predicate to the
 * base class's Free before Add. The branch methods join branches to their lines so each line can
 * be returned with its branches.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.CommercialLineApi;
using Kernel.Domain.DTO.Configuration.CommercialLine;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class CommercialLineService : SyncedCatalogueService<Kernel.Entities.Configuration.CommercialLine>, ICommercialLineService
{
    public CommercialLineService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        await Free(x => x.name == model.name);
        await Add(model);
    }

    public Task Update(UpdateViewModel model) => Change(model.id_commercial_line, model);

    public Task Delete(int id_commercial_line) => Remove(id_commercial_line);

    public Task<List<CommercialLineViewModel>> List() => All<CommercialLineViewModel>();

    /// <summary>
    /// Branches are loaded in one query and matched to lines in memory, so a line with no branch
    /// gets an empty list.
    /// </summary>
    public async Task<List<CommercialLineBranchView>> ListCommercialLineChildrenBranch()
    {
        var branches = await ListCommercialBranch();
        return (await List()).Select(l => l.Copy(new CommercialLineBranchView { branches = branches.Where(b => b.id_commercial_line == l.id_commercial_line).ToList() })).ToList();
    }

    /// <summary>
    /// The cast lets the nullable branch column join the line key. Branches with no line drop out
    /// of the inner join.
    /// </summary>
    public Task<List<CommercialBranchViewModel>> ListCommercialBranch() => (from b in _context.Branch
        join l in _context.CommercialLine on b.id_commercial_line equals (int?)l.id_commercial_line
        select new CommercialBranchViewModel { id_branch = b.id_branch, branch = b.name, id_commercial_line = l.id_commercial_line, commercial_line = l.name }).ToListAsync();

    public async Task CreateAPI(CreateViewModelApi model)
    {
        await Free(x => x.id_dalvetix_commercial_line == model.id_dalvetix_commercial_line);
        await Add(model);
    }

    public Task UpdateAPI(UpdateViewModelApi model) => ChangeBy(x => x.id_dalvetix_commercial_line == model.id_dalvetix_commercial_line, model);

    /// <summary>
    /// An API delete calls SetActive with false on the matching line instead of calling Remove.
    /// </summary>
    public Task DeleteAPI(int id_dalvetix_commercial_line) => SetActive(x => x.id_dalvetix_commercial_line == id_dalvetix_commercial_line, false);

    /// <summary>
    /// Only lines carrying an id_dalvetix_commercial_line are listed here.
    /// </summary>
    public Task<List<CommercialLineViewModel>> ListAPI() => All<CommercialLineViewModel>(x => x.id_dalvetix_commercial_line != null);
}

/*
 * Profit percentages kept one row per branch, with the no-branch row as the general one. Create
 * writes into the branch's row and answers with List. General also serves
 * ProfitTestPercentageService as the fallback for exams.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ProfitPercentage;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// The profit percentage asked of prices: a general one and one per branch.
/// </summary>
public class ProfitPercentageService : IProfitPercentageService
{
    private readonly DbContextKernel _context;

    public ProfitPercentageService(DbContextKernel context)
    {
        _context = context;
    }

    // Sets the branch's percentage (the general one without a branch) and gives back them all.
    public async Task<ProfitPercentageViewModel> Create(CreateViewModel model)
    {
        if (model.id_branch != null && !await _context.Branch.AnyAsync(x => x.id_branch == model.id_branch)) throw new KernelNotFoundException("Branch not found");
        // Copy writes the model onto the row found for that id_branch, or onto a new tracked one,
        // so a second call for a branch changes its row instead of adding another.
        model.Copy(await _context.ProfitPercentages.FirstOrDefaultAsync(x => x.id_branch == model.id_branch) ?? _context.ProfitPercentages.Add(new ProfitPercentage()).Entity);
        await _context.SaveChangesAsync();
        return await List();
    }

    /// <summary>
    /// In branches, the inner join on branch leaves out the general row, whose id_branch is null.
    /// </summary>
    public async Task<ProfitPercentageViewModel> List() => new()
    {
        percentage = await General(_context),
        branches = await (from x in _context.ProfitPercentages
                          join b in _context.Branch on x.id_branch equals b.id_branch
                          select new BranchPercentageViewModel { id_branch = x.id_branch, branch = b.name, percentage = x.percentage }).ToListAsync()
    };

    /// <summary>
    /// The cast to decimal? makes a missing general row give null, not 0.
    /// </summary>
    internal static Task<decimal?> General(DbContextKernel context) => context.ProfitPercentages.Where(x => x.id_branch == null).Select(x => (decimal?)x.percentage).FirstOrDefaultAsync();
}

/*
 * Stores which destination branch handles each exam of a branch. CreateOrUpdate checks both
 * branches, loads all rows of the source branch, and sets or removes them for one destination in a
 * single save. Delete removes one exact row, and ListExamsBranch joins each row with the
 * destination branch's name.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExamBranchesMaquila;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;
using Entity = Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

/// <summary>Each exam of a branch goes to at most one destination branch.</summary>
public class ExamBranchesMaquilaService : IExamBranchesMaquilaService
{
    private readonly DbContextKernel _context;

    public ExamBranchesMaquilaService(DbContextKernel context)
    {
        _context = context;
    }

    // The exams given go to the destination (moved from any other one); those it had and are not given are dropped.
    public async Task CreateOrUpdate(CreateViewModel model)
    {
        if (model.id_branch == model.id_branch_destination) throw new KernelConflictException("A branch cannot send exams to itself");
        // After the check above the two ids differ, so a count under 2 means one of the branches
        // does not exist.
        if (await _context.Branch.CountAsync(x => x.id_branch == model.id_branch || x.id_branch == model.id_branch_destination) < 2) throw new KernelNotFoundException("Branch not found");
        var rows = await _context.ExamBranchesMaquila.Where(x => x.id_branch == model.id_branch).ToListAsync();
        // Only rows for this destination can be dropped. For example, branch 1 sends exams 5 and 7
        // to branch 2 and exam 6 to branch 3. A call for destination 2 with [5, 6] drops 7, keeps
        // 5 and moves 6 to branch 2.
        _context.RemoveRange(rows.Where(x => x.id_branch_destination == model.id_branch_destination && !model.id_exams.Contains(x.id_exam)));
        foreach (var id_exam in model.id_exams)
            (rows.FirstOrDefault(x => x.id_exam == id_exam) ?? _context.ExamBranchesMaquila.Add(new Entity.ExamBranchesMaquila { id_branch = model.id_branch, id_exam = id_exam }).Entity)
                .id_branch_destination = model.id_branch_destination;
        await _context.SaveChangesAsync();
    }

    public async Task Delete(int id_branch, int id_branch_destination, int id_exam)
    {
        // Branch, destination and exam must all match one row; otherwise nothing is removed.
        _context.Remove(await _context.ExamBranchesMaquila.FirstOrDefaultAsync(x => x.id_branch == id_branch && x.id_branch_destination == id_branch_destination && x.id_exam == id_exam)
            ?? throw new KernelNotFoundException("The branch does not send this exam there"));
        await _context.SaveChangesAsync();
    }

    public Task<List<ListExamsBranches>> ListExamsBranch(int id_branch) => (from x in _context.ExamBranchesMaquila
        where x.id_branch == id_branch
        join b in _context.Branch on x.id_branch_destination equals b.id_branch
        select new ListExamsBranches { id_exam = x.id_exam, id_branch_destination = x.id_branch_destination, branch_destination = b.name }).ToListAsync();
}

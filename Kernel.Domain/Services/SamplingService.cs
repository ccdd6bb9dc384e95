/*
 * Keeps sampling packages, each a named set of sampling items joined through PackageSamplingItems
 * rows, and records in SamplingExam which package an exam is taken with. The listing methods first
 * build their view rows and then fill each row's items with a separate Items query, so a list of n
 * packages runs n + 1 queries. Create checks the name and every item id before it inserts the
 * package and its links. SaveSamplingFromExam updates the exam's row, or adds one if there is
 * none.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Samplings;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>Samplings: named packages of sampling items; each exam is taken with one of them.</summary>
public class SamplingService : CatalogueService<SamplingPackage>, ISamplingService
{
    public SamplingService(DbContextKernel context) : base(context) { }

    /// <summary>
    /// Joins the package's link rows to their items and orders them by item name; a package with no
    /// links gives an empty list.
    /// </summary>
    private Task<List<SamplingItemView>> Items(int id_sampling) =>
        (from p in _context.PackageSamplingItems where p.id_sampling == id_sampling join i in _context.SamplingItem on p.id_sampling_items equals i.id_sampling_items orderby i.name select new SamplingItemView { id_sampling_items = i.id_sampling_items, name = i.name }).ToListAsync();

    public Task<List<SamplingItemView>> ListSamplingItems() => _context.SamplingItem.OrderBy(i => i.name).Select(i => new SamplingItemView { id_sampling_items = i.id_sampling_items, name = i.name }).ToListAsync();

    public async Task<List<SamplingView>> ListSamplings()
    {
        // The list is sorted by name in memory after the items are filled, so the order All
        // returns does not matter.
        var list = await All<SamplingView>();
        foreach (var s in list) s.items = await Items(s.id_sampling);
        return list.OrderBy(s => s.name).ToList();
    }

    public async Task Create(SamplingView model)
    {
        // A name that is null, empty, only whitespace or equal to an existing package's name is
        // refused before anything is written.
        if (string.IsNullOrWhiteSpace(model.name) || await _context.SamplingPackage.AnyAsync(s => s.name == model.name)) throw new KernelConflictException("A sampling needs a name of its own");
        // Duplicate item ids collapse, so items [3, 3, 5] give ids [3, 5], and the count below
        // must then be 2; an empty item list gives 0 = 0 and passes.
        var ids = model.items.Select(i => i.id_sampling_items).Distinct().ToList();
        // Any unknown id makes the database count fall short of ids.Count, so one bad id refuses
        // the whole package.
        if (await _context.SamplingItem.CountAsync(i => ids.Contains(i.id_sampling_items)) != ids.Count) throw new KernelNotFoundException("Sampling item not found");
        // The new package's id_sampling is read on the next line to build its link rows.
        var sampling = await Add(new { model.name });
        _context.AddRange(ids.Select(i => new PackageSamplingItems { id_sampling = sampling.id_sampling, id_sampling_items = i }));
        await _context.SaveChangesAsync();
    }

    public async Task SaveSamplingFromExam(SamplingExamViewModel model)
    {
        // The package is looked up first and the result is not used; this lookup runs before the
        // exam check.
        await Find(model.id_sampling);
        if (await _context.Exams.FindAsync(model.id_exam) == null) throw new KernelNotFoundException("Exam not found");
        // An existing row for the exam is reused and only its package changes, so this method
        // leaves one SamplingExam row per exam.
        var row = await _context.SamplingExam.FirstOrDefaultAsync(x => x.id_exam == model.id_exam) ?? _context.Add(new SamplingExam { id_exam = model.id_exam }).Entity;
        row.id_sampling = model.id_sampling;
        await _context.SaveChangesAsync();
    }

    private async Task<List<SamplingExamViewModel>> OfExams(IQueryable<int> exams)
    {
        // The exam ids stay a query, so the filter runs in the database; exams with no
        // SamplingExam row, or whose id_sampling matches no package, drop out.
        var list = await (from x in _context.SamplingExam
                          where exams.Contains(x.id_exam.Value)
                          join s in _context.SamplingPackage on x.id_sampling equals s.id_sampling
                          orderby x.id_exam
                          select new SamplingExamViewModel { id_exam = x.id_exam.Value, id_sampling = s.id_sampling, name = s.name }).ToListAsync();
        foreach (var s in list) s.items = await Items(s.id_sampling);
        return list;
    }

    /// <summary>
    /// An unknown exam and an exam with no sampling both give an empty list here and therefore the
    /// same not-found exception.
    /// </summary>
    public async Task<SamplingExamViewModel> GetSamplingFromExam(int id_exam) =>
        (await OfExams(_context.Exams.Where(e => e.id_exam == id_exam).Select(e => e.id_exam))).FirstOrDefault() ?? throw new KernelNotFoundException("The exam has no sampling");

    /// <summary>The samplings of the profile's exams.</summary>
    public Task<List<SamplingExamViewModel>> GetSamplingFromProfile(int id_profile) => OfExams(_context.ProfileExams.Where(p => p.id_profile == id_profile).Select(p => p.id_exam));
}

/*
 * Manages the tests an external laboratory performs. It covers batch creation and update,
 * deletion, removal of a branch reception, and a listing of tests with their latest prices and
 * receiving branches. Creation and update both pass each item through Set. Set appends a price row
 * only when the price differs from the latest one, and adds receptions only for new branches.
 * Creation runs inside one transaction, so if any item fails, the transaction is disposed without
 * commit and the whole batch is discarded. The listing reuses ExternalLaboratoriesService.Tests
 * and attaches receptions in memory.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExternalLaboratoryTests;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;
using Entity = Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class ExternalLaboratoryTestsService : SyncedCatalogueService<Entity.ExternalLaboratoryTests>, IExternalLaboratoryTestsService
{
    public ExternalLaboratoryTestsService(DbContextKernel context) : base(context)
    {
    }

    public async Task CreateExternalLaboratoryTest(List<CreateViewModel> model)
    {
        await using var transaction = await _context.Database.BeginTransactionAsync();
        foreach (var m in model)
        {
            // Both the laboratory and the exam must exist for every item. Otherwise
            // KernelNotFoundException is thrown, and items already saved in this batch are rolled
            // back with the uncommitted transaction.
            if (!await _context.ExternalLaboratories.AnyAsync(x => x.id_external_laboratory == m.id_external_laboratory) || !await _context.Exams.AnyAsync(x => x.id_exam == m.id_exam))
                throw new KernelNotFoundException("External laboratory or exam not found");
            await Free(x => x.id_external_laboratory == m.id_external_laboratory && x.id_exam == m.id_exam);
            // Any caller-supplied id is cleared before Add. The id of the entity Add returns is
            // then copied back, so Set attaches prices and receptions to the newly created test.
            m.id_external_laboratory_test = 0;
            m.id_external_laboratory_test = (await Add(m)).id_external_laboratory_test;
            await Set(m);
        }
        await transaction.CommitAsync();
    }

    public async Task UpdateExternalLaboratoryTest(List<UpdateExternalLaboratoryTests> model)
    {
        // No transaction wraps this loop. Set saves each item separately, so earlier items stay
        // saved if a later one throws.
        foreach (var m in model)
        {
            (await Find(m.id_external_laboratory_test)).code = m.code;
            await Set(m);
        }
    }

    public Task Delete(int id_external_laboratory_test) => Remove(id_external_laboratory_test);

    public async Task DeleteReceptions(int id_external_laboratory_test_reception)
    {
        // A missing id throws KernelNotFoundException before anything is removed.
        _context.Remove(await _context.ExternalLaboratoryTestReceptions.FindAsync(id_external_laboratory_test_reception) ?? throw new KernelNotFoundException("Reception not found"));
        await _context.SaveChangesAsync();
    }

    public async Task<List<ListExternalLaboratoryTest>> ListExternalLaboratoryTests(int id_external_laboratory)
    {
        var tests = await ExternalLaboratoriesService.Tests(_context, id_external_laboratory).ToListAsync();
        // Fetches every reception of this laboratory's tests in a single query, together with the
        // branch name from the Branch join, instead of running one query per test.
        var receptions = await (from r in _context.ExternalLaboratoryTestReceptions
            join t in _context.ExternalLaboratoryTests on r.id_external_laboratory_test equals t.id_external_laboratory_test
            where t.id_external_laboratory == id_external_laboratory
            join b in _context.Branch on r.id_branch equals b.id_branch
            select new { r.id_external_laboratory_test, reception = new TestReception { id_external_laboratory_test_reception = r.id_external_laboratory_test_reception, id_branch = b.id_branch, branch = b.name } }).ToListAsync();
        // Receptions are grouped per test in memory, and a test with no receptions gets an empty
        // list. Copy fills a new ListExternalLaboratoryTest whose receptions are already set.
        return tests.Select(t => t.Copy(new ListExternalLaboratoryTest { receptions = receptions.Where(r => r.id_external_laboratory_test == t.id_external_laboratory_test).Select(r => r.reception).ToList() })).ToList();
    }

    // A price other than the latest is added beside the earlier ones; branches not yet receiving the test are added.
    private async Task Set(UpdateExternalLaboratoryTests m)
    {
        // A null list becomes empty and duplicate branch ids are dropped. For example, [3, 3, 5]
        // becomes [3, 5], so the check below needs exactly 2 matching branches.
        var (id, receptions) = (m.id_external_laboratory_test, (m.receptions ?? new()).Distinct().ToList());
        // Fewer matching branches than distinct ids means at least one id is unknown. This check
        // runs before anything is staged, so nothing is written in that case.
        if (await _context.Branch.CountAsync(x => receptions.Contains(x.id_branch)) < receptions.Count) throw new KernelNotFoundException("Branch not found");
        // The latest price is the one on the row with the highest price id, or null when the test
        // has no prices yet.
        var last = await _context.ExternalLaboratoryTestPrices.Where(p => p.id_external_laboratory_test == id).OrderByDescending(p => p.id_external_laboratory_test_price).Select(p => (decimal?)p.price).FirstOrDefaultAsync();
        // A null price leaves prices as they are. For example, with a latest price of 100, sending
        // 100 adds nothing, while sending 120 adds a row that becomes the new latest. Earlier rows
        // are never edited.
        if (m.price != null && m.price != last) _context.ExternalLaboratoryTestPrices.Add(new Entity.ExternalLaboratoryTestPrices { id_external_laboratory_test = id, price = m.price.Value, created_at = DateTime.Now });
        // Only branches that do not yet receive the test are added. Existing receptions missing
        // from the list are kept, not removed.
        foreach (var b in receptions.Except(await _context.ExternalLaboratoryTestReceptions.Where(r => r.id_external_laboratory_test == id).Select(r => r.id_branch).ToListAsync()))
            _context.ExternalLaboratoryTestReceptions.Add(new Entity.ExternalLaboratoryTestReceptions { id_external_laboratory_test = id, id_branch = b });
        // One save writes the new price row and the new receptions together.
        await _context.SaveChangesAsync();
    }
}

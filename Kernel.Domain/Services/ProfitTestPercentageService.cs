/*
 * Per-exam profit percentages, each written into the exam's existing row or a new one.
 * ListsDetailPercentageTest takes a rate's exam prices from PriceService, production costs from
 * ExamProductionCostService and the percentage asked per exam, else the general one, and works out
 * the actual profit and a suggested price. ListDetailPercentageAgreements reuses those rows for
 * each discount range of each agreement test.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ProfitTestPercentage;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// The profit percentage asked of each test, and how the prices of a rate and of the agreements meet it.
/// </summary>
public class ProfitTestPercentageService : IProfitTestPercentageService
{
    private readonly DbContextKernel _context;

    public ProfitTestPercentageService(DbContextKernel context)
    {
        _context = context;
    }

    public Task<List<ProfitTestPercentageViewModel>> List() =>
        (from x in _context.ProfitTestPercentages
         join e in _context.Exams on x.id_exam equals e.id_exam
         select new ProfitTestPercentageViewModel { id_exam = x.id_exam, percentage = x.percentage, code = e.code, name = e.name }).ToListAsync();

    public async Task Create(CreateViewModel model)
    {
        if (!await _context.Exams.AnyAsync(x => x.id_exam == model.id_exam)) throw new KernelNotFoundException("Exam not found");
        model.Copy(await _context.ProfitTestPercentages.FirstOrDefaultAsync(x => x.id_exam == model.id_exam) ?? _context.ProfitTestPercentages.Add(new ProfitTestPercentage()).Entity);
        await _context.SaveChangesAsync();
    }

    // Profit is (price - cost) / price; the price suggested gives the percentage asked: cost / (1 - percentage).
    public async Task<List<ListDetailPercentageTest>> ListsDetailPercentageTest(ListDetailPercentageTestSearchViewModel model)
    {
        // A rate that fails CheckRate stops the call before any list is built.
        await PriceService.CheckRate(_context, model.id_rate);
        var rows = await PriceService.ExamPrices<ListDetailPercentageTest>(_context, model.id_rate, model.search, model.id_section).ToListAsync();
        var costs = await ExamProductionCostService.Costs(_context);
        var asked = await _context.ProfitTestPercentages.ToDictionaryAsync(x => x.id_exam, x => x.percentage);
        var general = await ProfitPercentageService.General(_context) ?? 0;
        foreach (var x in rows)
        {
            // An exam without a cost counts as costing 0.
            x.cost = costs.GetValueOrDefault(x.id_exam.Value);
            // The exam's own percentage, else the general one, else 0.
            x.percentage = asked.GetValueOrDefault(x.id_exam.Value, general);
            x.profit_percentage = Profit(x.price, x.cost);
            // Cost 60 at 40% gives 60 / 0.6 = 100.00; at 100% or more the divisor would be zero or
            // negative, so the suggestion is 0.
            x.suggested_price = x.percentage < 100 ? Math.Round(x.cost / (1 - x.percentage / 100), 2) : 0;
        }
        return rows;
    }

    // One line per discount range of an agreement on an exam: the agreed price less the range's percentage, as a work order is charged.
    public async Task<List<ListDetailPercentageAgreementsViewModel>> ListDetailPercentageAgreements(ListDetailPercentageTestSearchViewModel model)
    {
        // Keyed by exam; ToDictionary throws if the rate's rows repeat an exam.
        var tests = (await ListsDetailPercentageTest(model)).ToDictionary(x => x.id_exam.Value);
        var ranges = await (from t in _context.AgreementTests
                            join r in _context.AgreementTestRange on t.id_agreement_test equals r.id_agreement_test
                            where t.id_exam != null
                            select new { t.id_agreement, id_exam = t.id_exam.Value, t.price, r.percentage }).ToListAsync();
        // Ranges of exams that are not among the rate's rows are dropped.
        return ranges.Where(r => tests.ContainsKey(r.id_exam)).Select(r =>
        {
            var x = tests[r.id_exam].Copy<ListDetailPercentageAgreementsViewModel>();
            x.id_agreement = r.id_agreement;
            x.discount = r.percentage;
            // An agreed price of 200 with a 15% range gives 170.00; with cost 60 the profit is
            // (170 - 60) / 170 = 64.71%.
            x.agreement_price = Math.Round(r.price * (100 - r.percentage) / 100, 2);
            x.profit_percentage = Profit(x.agreement_price, x.cost);
            return x;
        }).ToList();
    }

    /// <summary>
    /// Price 100 and cost 60 give 40.00; a null, zero or negative price gives null, since the
    /// profit divides by it.
    /// </summary>
    private static decimal? Profit(decimal? price, decimal cost) => price > 0 ? Math.Round((price.Value - cost) / price.Value * 100, 2) : null;
}

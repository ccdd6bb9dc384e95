/*
 * Writes an exam's price in a rate, and lists a rate's exam prices beside their production cost
 * and profit. List pages the prices first. It then loads the costs of all exams once, through
 * ExamProductionCostService.Costs, and fills each row of the page from that dictionary.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExamPriceCost;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class ExamPriceCostService : IExamPriceCostService
{
    private readonly DbContextKernel _context;

    public ExamPriceCostService(DbContextKernel context)
    {
        _context = context;
    }

    // Sets the exam's price in the rate, adding it when the rate has none.
    public async Task CreateUpdate(CreateUpdateExamPriceCostViewModel model)
    {
        if (!await _context.Exams.AnyAsync(x => x.id_exam == model.id_exam)) throw new KernelNotFoundException("Exam not found");
        await PriceService.CheckRate(_context, model.id_rate);
        // The model goes onto the existing price row for this rate and exam, or onto a new tracked
        // one stamped with created_at. A second call for the same pair therefore changes the row
        // the first call added.
        model.Copy(await _context.Price.FirstOrDefaultAsync(x => x.id_rate == model.id_rate && x.id_exam == model.id_exam) ?? _context.Price.Add(new Price { created_at = DateTime.Now }).Entity);
        await _context.SaveChangesAsync();
    }

    public async Task<PageResult<ExamPriceCostViewModel>> List(IPaginationUtility pagination, int id_rate, string search, int? id_section)
    {
        var page = await PriceService.ExamPrices<ExamPriceCostViewModel>(_context, id_rate, search, id_section).ToPageResult(pagination);
        var costs = await ExamProductionCostService.Costs(_context);
        foreach (var x in page.data)
        {
            // An exam with no cost concepts gets 0. For example, a price of 250 with concepts of
            // 80 and 40 gives a cost of 120 and a profit of 130.
            x.cost = costs.GetValueOrDefault(x.id_exam.Value);
            x.profit = x.price - x.cost;
        }
        return page;
    }
}

/*
 * Keeps the cost concepts of producing each exam and totals them per exam for
 * ExamPriceCostService. Writes go through the CatalogueService members, and Update and Delete hand
 * the row back as a view model.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExamProductionCost;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// What producing an exam costs, by concept; an exam's cost is the sum of its concepts.
/// </summary>
public class ExamProductionCostService : CatalogueService<ExamProductionCost>, IExamProductionCostService
{
    public ExamProductionCostService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        if (!await _context.Exams.AnyAsync(x => x.id_exam == model.id_exam)) throw new KernelNotFoundException("Exam not found");
        await Add(model);
    }

    public async Task<ExamProductionCostViewModel> Update(UpdateViewModel model)
    {
        await Change(model.id_exam_production_cost, model);
        // Read again after Change so the caller gets the row as stored.
        return (await Find(model.id_exam_production_cost)).Copy<ExamProductionCostViewModel>();
    }

    public async Task<ExamProductionCostViewModel> Delete(int id_exam_production_cost)
    {
        // The view is taken before Remove so the caller still receives the deleted row's data.
        var row = (await Find(id_exam_production_cost)).Copy<ExamProductionCostViewModel>();
        await Remove(id_exam_production_cost);
        return row;
    }

    public Task<List<ExamProductionCostViewModel>> List(int id_exam) => All<ExamProductionCostViewModel>(x => x.id_exam == id_exam);

    /// <summary>
    /// Every cost row is loaded and grouped in memory. Concepts of 80 and 40 for exam 5 give the
    /// entry 5 → 120. Exams with no rows are absent, and callers read that as 0.
    /// </summary>
    internal static async Task<Dictionary<int, decimal>> Costs(DbContextKernel context) =>
        (await context.ExamProductionCost.ToListAsync()).GroupBy(x => x.id_exam).ToDictionary(g => g.Key, g => g.Sum(x => x.cost));
}

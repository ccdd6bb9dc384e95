/*
 * Exam production costs: Create returns nothing, Update and Delete return a view model, and List
 * is keyed by exam id.
 */
using Kernel.Domain.DTO.Configuration.ExamProductionCost;

namespace Kernel.Domain.Interfaces;

public interface IExamProductionCostService
{
    Task Create(CreateViewModel model);
    Task<ExamProductionCostViewModel> Update(UpdateViewModel model);
    Task<ExamProductionCostViewModel> Delete(int id_exam_production_cost);
    Task<List<ExamProductionCostViewModel>> List(int id_exam);
}

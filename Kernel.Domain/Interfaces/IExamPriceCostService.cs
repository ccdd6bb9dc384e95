/*
 * Defines saving exam price costs and paging them by rate id, search text and an optional section
 * id.
 */
using Kernel.Domain.DTO.Configuration.ExamPriceCost;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces;

public interface IExamPriceCostService
{
    Task CreateUpdate(CreateUpdateExamPriceCostViewModel model);
    Task<PageResult<ExamPriceCostViewModel>> List(IPaginationUtility pagination, int id_rate, string search, int? id_section);
}

/*
 * Return reasons: List filters by four flags, for sample, work order, tracking and send.
 */
using Kernel.Domain.DTO.Configuration.ReturnReasons;

namespace Kernel.Domain.Interfaces;

public interface IReturnReasonService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<ReturnReasonViewModel>> List(bool is_sample, bool is_work_order, bool is_tracking, bool is_send);
    Task Delete(int id_return_reason);
}

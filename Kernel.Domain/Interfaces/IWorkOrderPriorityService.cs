/*
 * Declares one asynchronous read that lists the work order priorities.
 */
using Kernel.Domain.DTO.Configuration.WorkOrderPriority;

namespace Kernel.Domain.Interfaces;

public interface IWorkOrderPriorityService
{
    Task<List<WorkOrderPriorityViewModel>> ListPriority();
}

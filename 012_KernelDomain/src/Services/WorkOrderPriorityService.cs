using Kernel.Data;
using Kernel.Domain.DTO.Configuration.WorkOrderPriority;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class WorkOrderPriorityService(DbContextKernel context) : IWorkOrderPriorityService
{
    public async Task<List<WorkOrderPriorityViewModel>> ListPriority() => (await context.WorkOrderPriority.ToListAsync()).Select(x => x.Copy<WorkOrderPriorityViewModel>()).ToList();
}

/*
 * Lists the work order priorities: the whole WorkOrderPriority table is loaded into memory and
 * each row is turned into a WorkOrderPriorityViewModel through the Copy utility, unfiltered and
 * unordered.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.WorkOrderPriority;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class WorkOrderPriorityService : IWorkOrderPriorityService
{
    private readonly DbContextKernel _context;

    public WorkOrderPriorityService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<List<WorkOrderPriorityViewModel>> ListPriority() => (await _context.WorkOrderPriority.ToListAsync()).Select(x => x.Copy<WorkOrderPriorityViewModel>()).ToList();
}

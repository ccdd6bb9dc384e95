using Kernel.Data;
using Kernel.Domain.Interfaces;

namespace Kernel.Domain.Services;

public class WorkOrderDayService : IWorkOrderDayService
{
    private readonly DbContextKernel _context;

    public WorkOrderDayService(DbContextKernel context)
    {
        _context = context;
    }

    /// <summary>The number the branch's next work order of that day gets (WorkOrderService.Create takes it).</summary>
    public int MakeNumberWorkOrder(int id_branch, DateTime date) =>
        (_context.WorkOrderDay.Where(d => d.id_branch == id_branch && d.date == date.Date).Select(d => (int?)d.number).FirstOrDefault() ?? 0) + 1;
}

/*
 * Read shape of a work order priority: its id and name.
 */
namespace Kernel.Domain.DTO.Configuration.WorkOrderPriority;

public class WorkOrderPriorityViewModel
{
    public int id_work_order_priority { get; set; }
    public string name { get; set; }
}

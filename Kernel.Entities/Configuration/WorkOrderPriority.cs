/*
 * Named priority that WorkOrder refers to by id_work_order_priority.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderPriority
{
    public int id_work_order_priority { get; set; }
    public string name { get; set; }
}

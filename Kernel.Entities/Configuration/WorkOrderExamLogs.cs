/*
 * Log text for one exam of a work order, carrying both ids.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderExamLogs
{
    public int id_work_order_exam_log { get; set; }
    public int id_work_order { get; set; }
    public int id_work_order_exam { get; set; }
    public string logs { get; set; }
}

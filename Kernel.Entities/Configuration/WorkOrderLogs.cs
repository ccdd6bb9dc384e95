/*
 * Log text written by a user on a work order, with its creation time.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderLogs
{
    public int id_wo_logs { get; set; }
    public int id_work_order { get; set; }
    public int id_user { get; set; }
    public string logs { get; set; }
    public DateTime created_at { get; set; }
}

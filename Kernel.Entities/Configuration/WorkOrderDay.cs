/*
 * Holds an int number for one branch on one date.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderDay
{
    public int id_work_order_day { get; set; }
    public int id_branch { get; set; }
    public DateTime date { get; set; }
    public int number { get; set; }
}

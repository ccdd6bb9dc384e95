/*
 * Profile on a work order with its decimal price.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderProfile
{
    public int id_work_order_profile { get; set; }
    public int id_profile { get; set; }
    public int id_work_order { get; set; }
    public decimal price { get; set; }
}

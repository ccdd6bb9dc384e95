/*
 * Decimal amount with a reason, recorded against a work order by a user, with its creation time.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderDevolutions
{
    public int id_work_order_devolution { get; set; }
    public int id_work_order { get; set; }
    public int id_user { get; set; }
    public decimal amount { get; set; }
    public string reason { get; set; }
    public DateTime created_at { get; set; }
}

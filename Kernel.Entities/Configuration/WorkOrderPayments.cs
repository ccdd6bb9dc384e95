/*
 * Payment of a decimal amount on a work order through one pay method, with the user and the time.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderPayments
{
    public int id_work_order_pay { get; set; }
    public int id_work_order { get; set; }
    public int id_pay_method { get; set; }
    public decimal amount { get; set; }
    public DateTime created_at { get; set; }
    public int id_user { get; set; }
}

/*
 * Discount on a work order, or on one of its exams or profiles, with a decimal amount and a float
 * percentage.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderDiscount
{
    public int id_work_order_discount { get; set; }
    public int? id_work_order_exam { get; set; }
    public int? id_work_order_profile { get; set; }
    public decimal amount { get; set; }
    public float percentage { get; set; }
    public int id_work_order { get; set; }
}

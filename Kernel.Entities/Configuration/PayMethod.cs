/*
 * Payment method with separate visibility flags for work orders and invoices, and a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class PayMethod
{
    public int id_pay_method { get; set; }
    public string name { get; set; }
    public bool visibility_work_order { get; set; }
    public bool visibility_invoice { get; set; }
    public DateTime? deleted_at { get; set; }
}

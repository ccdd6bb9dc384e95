/*
 * One line of an invoice, tied to Invoices and a work order, naming an optional exam or profile,
 * with price and tax.
 */
namespace Kernel.Entities.Configuration;

public class InvoiceDetails
{
    public int id_invoice_detail { get; set; }
    public int id_invoice { get; set; }
    public int id_work_order { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string description { get; set; }
    public decimal price { get; set; }
    public decimal tax { get; set; }
}

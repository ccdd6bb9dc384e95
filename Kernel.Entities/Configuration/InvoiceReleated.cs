/*
 * Declares only its id_invoice_releated property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class InvoiceReleated
{
    public int id_invoice_releated { get; set; }
}

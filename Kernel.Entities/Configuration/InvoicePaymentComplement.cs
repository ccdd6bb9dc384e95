/*
 * Declares only its id_invoice_payment_complement property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class InvoicePaymentComplement
{
    public int id_invoice_payment_complement { get; set; }
}

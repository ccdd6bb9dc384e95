namespace Kernel.Entities.Configuration;

public class InvoiceDetails
{
    public int id_invoice_detail { get; set; }
}

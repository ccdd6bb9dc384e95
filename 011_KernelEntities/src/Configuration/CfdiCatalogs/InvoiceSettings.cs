namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class InvoiceSettings
{
    public int id_invoice_settings { get; set; }
}

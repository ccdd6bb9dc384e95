/*
 * Series and folio settings per branch and document type, with a status flag and deleted_at.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class InvoiceSettings
{
    public int id_invoice_settings { get; set; }
    public int id_branch { get; set; }
    public int id_type_document { get; set; }
    public string serie { get; set; }
    /// <summary>
    /// folio is an int here while Invoices.folio is a string, so copying one into the other needs a
    /// conversion.
    /// </summary>
    public int folio { get; set; }
    public bool status { get; set; }
    public DateTime? deleted_at { get; set; }
}

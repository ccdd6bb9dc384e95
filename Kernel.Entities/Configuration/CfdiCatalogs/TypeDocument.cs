/*
 * Document type catalog row with code and name; InvoiceSettings and Invoices refer to it.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class TypeDocument
{
    public int id_type_document { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

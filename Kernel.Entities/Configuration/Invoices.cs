/*
 * Invoice header: branch, optional company or patient, a general public flag, document, coin, pay
 * method and use ids, receiver tax data, series and folio, stamp data, stored totals, xml and
 * cancellation fields.
 */
namespace Kernel.Entities.Configuration;

public class Invoices
{
    public int id_invoice { get; set; }
    public int id_branch { get; set; }
    public int? id_company { get; set; }
    /// <summary>
    /// id_company and id_patient are both nullable, alongside the is_general_public flag.
    /// </summary>
    public int? id_patient { get; set; }
    public bool is_general_public { get; set; }
    public string type_invoice { get; set; }
    public int id_type_document { get; set; }
    public int id_coin { get; set; }
    public int id_pay_method { get; set; }
    /// <summary>
    /// A string kept apart from the int id_pay_method above; both are stored.
    /// </summary>
    public string payment_method { get; set; }
    public int id_use_cfdi { get; set; }
    public string rfc { get; set; }
    public string business_name { get; set; }
    public string tax_regime { get; set; }
    public string zip_code { get; set; }
    public string email { get; set; }
    public string serie { get; set; }
    /// <summary>
    /// folio is a string here, while InvoiceSettings.folio is an int.
    /// </summary>
    public string folio { get; set; }
    public string uuid { get; set; }
    public DateTime? stamp_date { get; set; }
    public decimal subtotal { get; set; }
    public decimal tax { get; set; }
    /// <summary>
    /// subtotal, tax and total are each stored; nothing in this class computes total from the other
    /// two.
    /// </summary>
    public decimal total { get; set; }
    public string xml { get; set; }
    public int id_user { get; set; }
    public DateTime created_at { get; set; }
    /// <summary>
    /// cancelled_at and id_user_cancel are nullable, so an invoice row can exist with no
    /// cancellation data.
    /// </summary>
    public DateTime? cancelled_at { get; set; }
    public string cancellation_motive { get; set; }
    public int? id_user_cancel { get; set; }
}

/*
 * Carries invoicing data: work orders to bill and their lines, invoice lists and filters, the
 * request to stamp a CFDI, its cancellation and PDF preview, the full invoice header with its
 * lines, and the stamp result. Three namespaces share the file, so PreInvoice and the root DTO
 * namespace refer back to Invoices types by qualified name, and ListFilterInvoices in turn reaches
 * into PreInvoice.
 */
namespace Kernel.Domain.DTO.Configuration.Invoices
{
    public class ListWorkOrders
    {
        public int id_work_order { get; set; }
        public string nim { get; set; }
        public DateTime created_at { get; set; }
        /// <summary>
        /// Amounts are decimal, so cents are kept without binary floating point rounding.
        /// </summary>
        public decimal total { get; set; }
    }

    /// <summary>
    /// Adds subtotal and tax beside the inherited total; the class neither computes nor checks
    /// them.
    /// </summary>
    public class WorkOrderGeneralPub : ListWorkOrders
    {
        public decimal subtotal { get; set; }
        public decimal tax { get; set; }
    }

    public class ListFilterWorkOrders
    {
        public int id_work_order { get; set; }
        public string nim { get; set; }
        public DateTime created_at { get; set; }
        public int id_patient { get; set; }
        public string patient { get; set; }
        /// <summary>
        /// Nullable, so a work order may have no company.
        /// </summary>
        public int? id_company { get; set; }
    }

    /// <summary>An invoice line: an exam or a profile of a work order, priced in the given coin.</summary>
    public class ListDetailWorkOrder
    {
        public int id_work_order { get; set; }
        public string nim { get; set; }
        /// <summary>
        /// Both keys are nullable, so one line can name an exam or a profile.
        /// </summary>
        public int? id_exam { get; set; }
        public int? id_profile { get; set; }
        public string description { get; set; }
        public decimal price { get; set; }
        public decimal tax { get; set; }
        /// <summary>
        /// The coin is text on each line, unlike the int id_coin of the stamp request.
        /// </summary>
        public string coin { get; set; }
    }

    public class ListInvoices
    {
        public int id_invoice { get; set; }
        public int id_branch { get; set; }
        public string type_invoice { get; set; }
        public string serie { get; set; }
        /// <summary>
        /// folio is a string here, though the series settings hold it as an int.
        /// </summary>
        public string folio { get; set; }
        public string uuid { get; set; }
        public string rfc { get; set; }
        public string business_name { get; set; }
        public string payment_method { get; set; }
        public decimal subtotal { get; set; }
        public decimal tax { get; set; }
        public decimal total { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row may lack either one.
        /// </summary>
        public DateTime? stamp_date { get; set; }
        public DateTime? cancelled_at { get; set; }
    }

    public class ListInvoicesViewModel : ListInvoices
    {
        public string type_document { get; set; }
        public string pay_method { get; set; }
    }

    /// <summary>
    /// Adds nothing to InvoiceHeaderViewModel, so a filter carries the whole header shape.
    /// </summary>
    public class ListFilterInvoices : PreInvoice.InvoiceHeaderViewModel { }

    /// <summary>
    /// A CFDI to stamp from work orders: type_invoice P (a patient's), C (a company's) or G (the general public's,
    /// with the SAT periodicity and month codes of the period).
    /// </summary>
    public class CreateViewModel
    {
        public int id_user { get; set; }
        public int id_branch { get; set; }
        public string type_invoice { get; set; }
        /// <summary>
        /// Both are nullable, so a request can leave either unset.
        /// </summary>
        public int? id_company { get; set; }
        public int? id_patient { get; set; }
        public bool is_general_public { get; set; }
        public int id_type_document { get; set; }
        public int id_coin { get; set; }
        public int id_pay_method { get; set; }
        /// <summary>
        /// payment_method is text while id_pay_method is a key; both travel in the same request.
        /// </summary>
        public string payment_method { get; set; }
        public int id_use_cfdi { get; set; }
        public string rfc { get; set; }
        public string business_name { get; set; }
        public string tax_regime { get; set; }
        public string zip_code { get; set; }
        public string email { get; set; }
        public string code_periodicity { get; set; }
        public string code_month { get; set; }
        /// <summary>
        /// Starts empty; holds the ids of the work orders billed.
        /// </summary>
        public List<int> work_orders { get; set; } = new();
    }

    /// <summary>SAT cancellation motive (01 to 04) and, for 01, the UUID that replaces the invoice.</summary>
    public class CreateCancellationModel
    {
        public int id_invoice { get; set; }
        /// <summary>
        /// A string, so a motive such as 01 keeps its leading zero.
        /// </summary>
        public string motive { get; set; }
        public string uuid_replacement { get; set; }
    }

    public class InvoicePDFPreview
    {
        /// <summary>
        /// Named UUID in capitals, unlike uuid on ListInvoices and StampResult.
        /// </summary>
        public string UUID { get; set; }
        public int id_work_order { get; set; }
    }
}

namespace Kernel.Domain.DTO.Configuration.PreInvoice
{
    /// <summary>
    /// Inherits every ListInvoices column and adds the request fields, so one shape serves the
    /// header, its lines and the filter.
    /// </summary>
    public class InvoiceHeaderViewModel : Invoices.ListInvoices
    {
        public int? id_company { get; set; }
        public int? id_patient { get; set; }
        public bool is_general_public { get; set; }
        public int id_type_document { get; set; }
        public int id_coin { get; set; }
        public int id_pay_method { get; set; }
        public int id_use_cfdi { get; set; }
        public string tax_regime { get; set; }
        public string zip_code { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Non-nullable, unlike stamp_date and cancelled_at inherited from ListInvoices.
        /// </summary>
        public DateTime created_at { get; set; }
        public string cancellation_motive { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until the lines are filled.
        /// </summary>
        public List<Invoices.ListDetailWorkOrder> details { get; set; }
    }
}

namespace Kernel.Domain.DTO
{
    /// <summary>The billing service's answer to a stamp: the CFDI's UUID, stamp date and stamped XML.</summary>
    public class StampResult
    {
        public string uuid { get; set; }
        /// <summary>
        /// Non-nullable here, while ListInvoices holds stamp_date as nullable.
        /// </summary>
        public DateTime stamp_date { get; set; }
        public string xml { get; set; }
    }
}

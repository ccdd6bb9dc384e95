/*
 * Invoicing operations: filtering work orders and invoices, reading invoice detail, paging the
 * invoice list, creating or previewing invoices, and cancelling CFDI documents. It also produces
 * PDF, XML and support documents and sends email. Dates travel as strings rather than DateTime.
 */
using Kernel.Domain.DTO.Configuration.Invoices;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IInvoicesService
    {
        Task<List<ListWorkOrders>> FilterWorkOrders(int? id_patient, int? id_company);
        Task<List<ListDetailWorkOrder>> GetDetailWorkOrder(int id_work_order, string type_invoice, int id_coin, bool type_person, string dateFrom, string dateTo, int id_company);
        Task<List<WorkOrderGeneralPub>> GetDetailWorkOrderGeneralPub(string codePeriodicity, string codeMonth, string dateFrom, string dateTo, int branch, int? id_pay_method);
        Task<List<ListFilterWorkOrders>> GetFilterWorkOrders(string query);
        Task<List<ListInvoices>> FilterInvoices(string type_invoice, int? id_company, int? id_patient, bool? is_general_pubic);
        Task<ListFilterInvoices> GetDetailInvoice(int id_invoice);
        /// <summary>
        /// Apart from pagination and a nullable branch id, every filter is a string, including the
        /// dateIni and dateEnd range.
        /// </summary>
        Task<PageResult<ListInvoicesViewModel>> GetListInvoices(IPaginationUtility pagination, int? id_branch, string search, string serie, string folio, string rfc, string typeDocument, string typePayMethod, string dateIni, string dateEnd);
        Task<DTO.Configuration.PreInvoice.InvoiceHeaderViewModel> GetInvoiceById(int id_invoice, bool details);
        /// <summary>
        /// Returns object, so callers must know the runtime shape, and is_preview travels beside
        /// the model.
        /// </summary>
        Task<object> CreateOrUpdateInvoice(CreateViewModel model, bool is_preview);
        /// <summary>
        /// Takes a batch of cancellation models plus the acting user's id.
        /// </summary>
        Task CreateCancellationCfdi(List<CreateCancellationModel> model, int id_user);
        /// <summary>
        /// The PDF and email methods key on a UUID string plus a work-order id, while the XML and
        /// document builders take only id_invoice.
        /// </summary>
        Task<string> getpdfinvoice(string uuid, int id_work_order);
        Task<string> GetXmlByInvoice(int id_invoice);
        Task<string> CreateInvoiceDocument(int id_invoice);
        Task<string> CreateInvoiceSupport(int id_invoice);
        Task SendInvoiceEmail(string uuid, int id_work_order);
    }
}

/*
 * Exposes invoice endpoints under api/Invoice that forward route and query values to the injected
 * invoices service and return its result with a 200. The create and cancellation actions check
 * model state and set the user id from the authenticated principal before calling the service.
 * Download actions work in two steps: the service first returns a file name, sometimes after
 * generating the file, and the controller then reads that name under Storage/Invoices. It returns
 * the file either as base64 in a JSON body or as a file response, through two static utility
 * instances shared by all requests.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Kernel.API.Utilities;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Invoices;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;

namespace Kernel.API.Controllers
{
    /// <summary>
    /// With [action] in each verb template, the method name becomes the path segment, so this
    /// action is GET api/Invoice/GetFilterWorkOrdersInvoice.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class InvoiceController : ControllerBase
    {
        /// <summary>
        /// Every action delegates to this one injected service.
        /// </summary>
        private readonly IInvoicesService _invoicesService;

        public InvoiceController(IInvoicesService invoicesService)
        {
            _invoicesService = invoicesService;
        }

        /// <summary>
        /// Both filters are optional query values and are passed to the service as null when they
        /// are omitted.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListWorkOrders>>> GetFilterWorkOrdersInvoice([FromQuery] int? id_patient = null, [FromQuery] int? id_company = null)
        {
            var workOrders = await _invoicesService.FilterWorkOrders(id_patient,id_company);
            return Ok(workOrders);
        }

        /// <summary>
        /// All four route segments are required, and type_person binds as a bool. A segment such as
        /// "yes" fails to parse, so [ApiController] returns a 400 before this body runs. id_company
        /// is a non-nullable int, so it becomes 0 when it is absent from the query.
        /// </summary>
        [HttpGet("[action]/{id_work_order}/{type_invoice}/{id_coin}/{type_person}")]
        public async Task<ActionResult<List<ListDetailWorkOrder>>> GetDetailWorkOrderInvoice([FromRoute] int id_work_order,[FromRoute] string type_invoice,[FromRoute] int id_coin,[FromRoute] bool type_person, [FromQuery] string dateFrom, [FromQuery] string dateTo, [FromQuery] int id_company)
        {
            var details = await _invoicesService.GetDetailWorkOrder(id_work_order,type_invoice,id_coin,type_person, dateFrom, dateTo,id_company);
            return Ok(details);
        }

        /// <summary>
        /// Here the dates are route segments, passed as raw strings. branch falls back to 0 and
        /// id_pay_method to null.
        /// </summary>
        [HttpGet("[action]/{codePeriodicity}/{codeMonth}/{dateFrom}/{dateTo}")]
        public async Task<ActionResult<List<WorkOrderGeneralPub>>> GetDetailWorkOrderGeneralPub([FromRoute] string codePeriodicity, [FromRoute] string codeMonth, [FromRoute] string dateFrom, [FromRoute] string dateTo, [FromQuery] int branch = 0, [FromQuery] int? id_pay_method= null)
        {
            var workOrders = await _invoicesService.GetDetailWorkOrderGeneralPub(codePeriodicity, codeMonth,dateFrom,dateTo,branch, id_pay_method);
            return Ok(workOrders);
        }

        /// <summary>
        /// Returning the list directly relies on the implicit conversion of ActionResult&lt;T&gt;,
        /// which yields the same 200 as Ok.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]

        public async Task<ActionResult<List<ListFilterWorkOrders>>> GetFilterWorkOrders([FromQuery] string query)
        {
            var workOrders = await _invoicesService.GetFilterWorkOrders(query);
            return workOrders;
        }

        /// <summary>
        /// is_general_pubic is nullable, so an omitted value reaches the service as null rather
        /// than false.
        /// </summary>
        [HttpGet("[action]/{type_invoice}")]
        [Authorize(Roles = "User")]

        public async Task<ActionResult<List<ListInvoices>>> GetFilterInvoices([FromRoute] string type_invoice, [FromQuery] int? id_company = null, [FromQuery] int? id_patient = null, [FromQuery] bool? is_general_pubic = null)
        {
            var invoices = await _invoicesService.FilterInvoices(type_invoice, id_company, id_patient, is_general_pubic);
            return Ok(invoices);
        }

        [HttpGet("[action]/{id_invoice}")]
        [Authorize(Roles = "User")]

        public async Task<ActionResult<ListFilterInvoices>> GetDetailInvoice([FromRoute] int id_invoice)
        {
            var invoice = await _invoicesService.GetDetailInvoice(id_invoice);
            return Ok(invoice);
        }

        /// <summary>
        /// The pagination object is built from query keys matching its properties. The unattributed
        /// strings are also bound from the query by [ApiController] inference, because they are
        /// simple types that do not appear in the route.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<PageResult<ListInvoicesViewModel>>> GetListInvoices([FromQuery] IPaginationUtility pagination, [FromQuery] int? id_branch = null, [FromQuery] string? search = null, string? serie = null, string? folio = null, string? rfc = null, string? typeDocument = null, string? typePayMethod = null, string? dateIni = null, string? dateEnd = null)
        {
            var invoices = await _invoicesService.GetListInvoices(pagination, id_branch, search,serie,folio,rfc, typeDocument, typePayMethod, dateIni, dateEnd);
            return Ok(invoices);
        }

        /// <summary>
        /// The second argument to GetInvoiceById is fixed to false for this endpoint.
        /// </summary>
        [HttpGet("[action]/{id_invoice}")]
        public async Task<ActionResult<Domain.DTO.Configuration.PreInvoice.InvoiceHeaderViewModel>> GetInvoiceById([FromRoute] int id_invoice)
        {
            var invoice = await _invoicesService.GetInvoiceById(id_invoice,false);
            return Ok(invoice);
        }

        /// <summary>
        /// is_preview defaults to false and is forwarded unchanged to CreateOrUpdateInvoice.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        
        public async Task<IActionResult> Create([FromBody] CreateViewModel model,[FromQuery] bool is_preview = false)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // This overwrites any id_user the client put in the body. It must run before the
            // service call so that the service receives the token's user.
            var id_user = ITokenUtility.ObtenerUsuario(this.User);
            model.id_user = id_user;
            var invoice = await _invoicesService.CreateOrUpdateInvoice(model,is_preview);
            return Ok(invoice);
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]

        public async Task<IActionResult> CreateInvoiceCancellation([FromBody] List<CreateCancellationModel> model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The user id goes to the service as a separate argument because the body is a list of
            // cancellation models. A successful call returns an empty 200.
            var id_user = ITokenUtility.ObtenerUsuario(this.User);
            await _invoicesService.CreateCancellationCfdi(model, id_user);
            return Ok();
        }

        public class return_base64
        {
            public string cadena { get; set; }
        }

        /// <summary>
        /// Static fields are created once and shared by every request and every controller
        /// instance.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();
        private static IFromFileUtility fromFileUtility = new IFromFileUtility();

        /// <summary>
        /// The service resolves the file name for the uuid, with 0 as its second argument. The
        /// whole file is then read into memory and base64-encoded, which grows it by a third: a 300
        /// KB PDF becomes about 400 KB of text.
        /// </summary>
        [HttpPost("[action]/{uuid}")]
        public async Task<ActionResult<retornos>> DownloadPdfInvoice([FromRoute] string uuid)
        {
            var fileName = await this._invoicesService.getpdfinvoice(uuid,0);
            byte[] fileBytes = fromFileUtility.getImage(new string[] { "Storage", "Invoices", fileName });
            
            var file64 = new retornos()
            {
                cadena = Convert.ToBase64String(fileBytes)
            }; 
            return Ok(file64);
        }

        [HttpPost("[action]/{id_invoice}")]

        public async Task<IActionResult> DownloadXml([FromRoute] int id_invoice)
        {
            // The path is relative (Storage/Invoices/<name>), so where it resolves depends on the
            // process working directory.
            var fileName = await this._invoicesService.GetXmlByInvoice(id_invoice);
            var filePath = Path.Combine("Storage", "Invoices", fileName);

            return fileUtility.DownloadFile(fileName, filePath, "application/xml");
        }

        /// <summary>
        /// Although this is a GET, the service generates the document before it is served as a PDF.
        /// </summary>
        [HttpGet("[action]/{id_invoice}")]

        public async Task<IActionResult> DownloadPreInvoice([FromRoute] int id_invoice)
        {
            var fileName = await this._invoicesService.CreateInvoiceDocument(id_invoice);
            var filePath = Path.Combine("Storage", "Invoices", fileName);

            return fileUtility.DownloadFile(fileName, filePath, "application/pdf");
        }

        /// <summary>
        /// Follows the same generate-then-serve flow as DownloadPreInvoice, using the service's
        /// CreateInvoiceSupport.
        /// </summary>
        [HttpGet("[action]/{id_invoice}")]

        public async Task<IActionResult> DownloadInvoiceSupport([FromRoute] int id_invoice)
        {
            var fileName = await this._invoicesService.CreateInvoiceSupport(id_invoice);
            var filePath = Path.Combine("Storage", "Invoices", fileName);

            return fileUtility.DownloadFile(fileName, filePath, "application/pdf");
        }

        /// <summary>
        /// Body-based form of DownloadPdfInvoice that passes the model's id_work_order instead of a
        /// fixed 0.
        /// </summary>
        [HttpPost("[action]")]

        public async Task<ActionResult<retornos>> donwloadinvoice([FromBody] InvoicePDFPreview model)
        {
            var fileName = await this._invoicesService.getpdfinvoice(model.UUID, model.id_work_order);
            byte[] fileBytes = fromFileUtility.getImage(new string[] { "Storage", "Invoices", fileName });

            var file64 = new retornos()
            {
                cadena = Convert.ToBase64String(fileBytes)
            };
            return Ok(file64);
        }

        [HttpPost("[action]")]

        public async Task<IActionResult> SendInvoiceEmail([FromBody] InvoicePDFPreview model)
        {
            var id_user = ITokenUtility.ObtenerUsuario(this.User);
            // Responds with an empty 200 only after the service's send task completes.
            await this._invoicesService.SendInvoiceEmail(model.UUID,model.id_work_order);
            return Ok();
        }
    }
}

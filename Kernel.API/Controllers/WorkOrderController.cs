/*
 * Exposes work-order operations as HTTP endpoints under api/WorkOrder, each action binding its
 * inputs from the route, query string, body or form and handing them to the injected
 * IWorkOrderService, whose result becomes the response. Actions that record who acted first get an
 * int user id from the request's principal through ITokenUtility.ObtenerUsuario, then either pass
 * it to the service or write it into the model's id_user before the call. File endpoints get a
 * file name, build a relative path under Storage/Temp and stream it through one IFileUtility
 * instance shared by all requests. The controller keeps no state of its own beyond the injected
 * service and that shared instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.WorkOrder;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderDay;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderUpdate;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "WorkOrder" and each [action] token to the method name,
    /// so for example Create answers POST api/WorkOrder/Create, and renaming a method changes its
    /// URL.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class WorkOrderController : ControllerBase
    {

        /// <summary>
        /// Supplied per request by dependency injection and the only path from these actions to
        /// stored work-order data.
        /// </summary>
        private readonly IWorkOrderService _workOrderService;
        /// <summary>
        /// Static, so it is created once for the type and shared by every request and every
        /// controller instance; ASP.NET Core builds a new controller per request, so any state this
        /// object holds is visible to concurrent downloads.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();

        public WorkOrderController(IWorkOrderService workOrderService)
        {
            _workOrderService = workOrderService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create(CreateViewModel model)
        {

            // Returns 400 with the validation errors in the body, so the service is never called
            // with a model that failed data-annotation validation.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The user id comes from the authenticated principal, not from the request body, so
            // the order is recorded against whoever holds the token.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            // The service's ResultViewModel is returned as is inside a 200 response; any business
            // failure has to be reported inside that object, because no other status is produced
            // here.
            ResultViewModel orden = await _workOrderService.Create(model, id_user);
            return Ok(orden);
        }

        /// <summary>
        /// Same flow as Create, but without an Admin role restriction, and the service returns a
        /// plain string that Ok serializes as the response body.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> CreteMicro(CreateMicroModel model)
        {

            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            int id_user = ITokenUtility.ObtenerUsuario(User);
            string orden = await _workOrderService.CreteMicro(model, id_user);
            return Ok(orden);
        }

        [HttpDelete("{id_work_order}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_work_order)
        {
            // The only input is an int route value, so this check only fails when that segment
            // cannot be bound as an int.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Responds with an empty 200 once the service call completes; an exception thrown by
            // the service propagates instead of becoming a status code here.
            await _workOrderService.Delete(id_work_order);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<WorkOrderViewModel>>> List()
        {
            List<WorkOrderViewModel> workOrderViewModel = await _workOrderService.List();
            return workOrderViewModel;
        }
        [HttpGet("[action]/{file}")]
        public async Task<IActionResult> GetStickers([FromRoute] string file)
        {
            // Both paths are resolved against the process's current working directory, so
            // Storage/Temp must exist relative to wherever the host is started.
            string baseDir = Path.GetFullPath(Path.Combine("Storage", "Temp"));
            string filePath = Path.Combine("Storage", "Temp", file);
            string fullPath = Path.GetFullPath(filePath);
            // Containment check: the resolved path must begin with the base directory plus exactly
            // one separator. For file "..", fullPath resolves to the Storage folder itself, which
            // lacks the "Temp" prefix plus separator, so the request gets 404. Trimming and then
            // re-adding the separator makes a sibling folder such as Storage/TempX fail the prefix
            // test, and the ordinal comparison is case-sensitive.
            if (!fullPath.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return NotFound();
            }
            // The raw route value is the download name and the relative path is the file location;
            // the content type is fixed to PDF whatever the file's extension.
            return fileUtility.DownloadFile(file, filePath, "application/pdf");
        }

        [HttpGet("[action]/{nim}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> SearchWorkOrderFromNim([FromRoute] string nim)
        {
            List<ListFilterWorkOrder> workOrders = await _workOrderService.SearchWorkOrderFromNim(nim);
            return workOrders;
        }

        /// <summary>
        /// date1, date2 and id_branch share a single path segment separated by commas, for example
        /// ListWorkOrder/{first},{second},3. Because [ApiController] binds simple parameters whose
        /// names match route values from the route, date2 and id_branch come from the route even
        /// without [FromRoute]. The section filter list comes from the body, and id_estatus_order
        /// defaults to 0 when the query string omits it.
        /// </summary>
        [HttpPost("[action]/{date1},{date2},{id_branch}")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> ListWorkOrder([FromRoute] string date1, string date2, int id_branch, [FromBody] List<ListSectionsWorkSheetDay> filtro_secciones, [FromQuery] int id_estatus_order = 0)
        {
            List<ListFilterWorkOrder> workOrderViewModel = await _workOrderService.ListFilter(date1, date2, id_branch, filtro_secciones, id_estatus_order);
            return workOrderViewModel;
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> GetWorkOrdersFromRangeNim(DataFromRangeNim model)
        {
            List<ListFilterWorkOrder> workOrderViewModel = await _workOrderService.GetWorkOrdersFromRangeNim(model);
            return workOrderViewModel;
        }

        /// <summary>
        /// Returning Task&lt;string&gt; directly means the service's string becomes the response
        /// body with status 200; there is no ModelState check here.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<string> CheckSpecimenFromWorkOrder([FromBody] WorkOrderCheckSpecimenViewModel model)
        {
            string result = await _workOrderService.CheckSpecimenFromWorkOrder(model);
            return result;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<List<ExamSpecimenCheck>> GetExamsCheckSpecimen([FromBody] WorkSheetDayViewModel model)
        {
            List<ExamSpecimenCheck> result = await _workOrderService.GetExamsCheckSpecimen(model);
            return result;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> DownloadSheetWorkDay([FromBody] WorkSheetDayViewModel model)
        {
            string fileName, filePath;
            // The service is expected to write the sheet into Storage/Temp and return only its
            // file name; the path below is built from that name, so both must agree on the folder.
            fileName = await _workOrderService.GetDownloadSheetWorkDay(model);
            filePath = Path.Combine("Storage", "Temp", fileName);
            return fileUtility.DownloadFile(fileName, filePath, "application/pdf");
        }

        [HttpGet("[action]/{id_work_order}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ViewDetailWorkOrder>> DetailWorkOrder([FromRoute] int id_work_order)
        {
            ViewDetailWorkOrder viewDetail = await _workOrderService.DetailWorkOrder(id_work_order);
            return viewDetail;
        }

        /// <summary>
        /// Both ids come from the path and the exam/profile list from the body; the string the
        /// service returns (named size_tag here) is written back as the response body.
        /// </summary>
        [HttpPost("[action]/{id_work_order}/{id_printer_point}")]
        [Authorize(Roles = "User")]
        public async Task<string> RePrint([FromRoute] int id_work_order, [FromRoute] int id_printer_point, [FromBody] List<ExamProfileViewModel> list_examprofile)
        {
            string size_tag = await _workOrderService.RePrint(id_work_order, id_printer_point, list_examprofile);
            return size_tag;
        }

        [HttpGet("[action]/{id_patient}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> SearchWorkOrderFromPatient([FromRoute] int id_patient)
        {
            List<ListFilterWorkOrder> returnList = await _workOrderService.SearchWorkOrderFromPatient(id_patient);
            return returnList;
        }

        [HttpPost("[action]")]
        [Authorize (Roles = "User")]
        public async Task <ActionResult<ListFilterWorkOrder>> GetInformationWorkOrder([FromBody] GetInformationWorkOrder model)
        {
            ListFilterWorkOrder returnList = await _workOrderService.GetInformationWorkOrder(model);
            return returnList;
        }

        /// <summary>
        /// All four filters are required path segments, so a nim must always be present in the URL
        /// for this route to match.
        /// </summary>
        [HttpGet("[action]/{date_from}/{date_to}/{type_discount}/{nim}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<DetailDiscount>>> GetWorkOrdersDiscounts([FromRoute] string date_from, [FromRoute] string date_to, [FromRoute] int type_discount, [FromRoute] string nim)
        {
            List<DetailDiscount> returnList = await _workOrderService.GetWorkOrdersDiscounts(date_from, date_to, type_discount, nim);
            return returnList;
        }

        [HttpGet("[action]/{id_work_order}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListTestWorkOrder>>> ListTestWorkOrder([FromRoute] int id_work_order)
        {
            List<ListTestWorkOrder> workOrderViewModel = await _workOrderService.ListTestWorkOrder(id_work_order);
            return workOrderViewModel;
        }

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListWorkOrderByCompany>>> ListWorkOrdersByCompany([FromRoute] int id_company)
        {
            List<ListWorkOrderByCompany> workOrderViewModel = await _workOrderService.ListWorkOrdersByCompany(id_company);
            return workOrderViewModel;
        }

        [HttpGet("[action]/{id_work_order}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListDetailWorkOrderTest>>> LisDetailWorkOrderTest([FromRoute] int id_work_order)
        {
            List<ListDetailWorkOrderTest> workOrderViewModel = await _workOrderService.ListDetailTests(id_work_order);
            return workOrderViewModel;
        }

        [HttpGet("[action]/{id_client}")]
        public async Task<ActionResult<List<WorkOrderInvoiceViewModel>>> GetInfoWorkOrderInvoice([FromRoute] int id_client)
        {
            List<WorkOrderInvoiceViewModel> list = await _workOrderService.GetInfoWorkOrderInvoiceClient(id_client);
            return list;
        }

        /// <summary>
        /// Only the company id is in the path; exam, profile and the date range come from the query
        /// string, where missing ints bind as 0 and missing strings as null before reaching the
        /// service.
        /// </summary>
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<List<WorkOrderInvoiceViewModel>>> GetInfoWorkOrderInvoiceCompany([FromRoute] int id_company, [FromQuery] int id_exam, [FromQuery] int id_profile, [FromQuery] string date_ini, [FromQuery] string date_end)
        {
            List<WorkOrderInvoiceViewModel> list = await _workOrderService.GetInfoWorkOrderByCompany(id_company, id_exam, id_profile, date_ini, date_end);
            return list;
        }

        /// <summary>
        /// id_branch and nim are optional query values that stay null when omitted, and are passed
        /// to the service as null.
        /// </summary>
        [HttpGet("[action]/{date_from}/{date_to}")]
        public async Task<ActionResult<DetailUrgentCriticTest>> DetailUrgentCriticTest([FromRoute] string date_from, [FromRoute] string date_to, [FromQuery] int? id_branch = null, [FromQuery] string nim = null)
        {
            DetailUrgentCriticTest result = await _workOrderService.DetailUrgentCriticTest(date_from,date_to,id_branch,nim);
            return result;
        }

        /// <summary>
        /// Takes the same inputs as DetailUrgentCriticTest and returns the matching work orders as
        /// a list instead of a summary.
        /// </summary>
        [HttpGet("[action]/{date_from}/{date_to}")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> ListDetailUrgentCriticTest([FromRoute] string date_from, [FromRoute] string date_to, [FromQuery] int? id_branch = null, [FromQuery] string nim = null)
        {
            List<ListFilterWorkOrder> result = await _workOrderService.ListDetailUrgentCriticTest(date_from, date_to, id_branch, nim);
            return result;
        }

        /// <summary>
        /// Shares the date range and optional filters of the two urgent/critical endpoints above,
        /// so the chart and the lists can be requested with the same parameters.
        /// </summary>
        [HttpGet("[action]/{date_from}/{date_to}")]
        public async Task<ActionResult<ChartWorkOrderUrgentCriticModel>> ChartWorkOrderUrgenCritic([FromRoute] string date_from, [FromRoute] string date_to, [FromQuery] int? id_branch = null, [FromQuery] string nim = null)
        {
            ChartWorkOrderUrgentCriticModel result = await _workOrderService.GetChartWorkOrderUrgentCritics(date_from, date_to, id_branch, nim);
            return result;
        }

        /// <summary>
        /// Both dates are optional query values and reach the service as null when omitted.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListNimNotValidation>>> ListNimNotValidation([FromQuery] string date_from = null, [FromQuery] string date_to = null)
        {
            var result = await _workOrderService.ListNimNotValidations(date_from, date_to);
            return result;
        }

        /// <summary>
        /// The two booleans are required path segments, while the dates come from the query string,
        /// so the route defaults on the booleans never apply.
        /// </summary>
        [HttpGet("[action]/{downloadPdf}/{downloadExcel}")]
        public async Task<IActionResult> DownloadReportNimNotValidation([FromQuery] string date_from = null, [FromQuery] string date_to = null, [FromRoute] bool downloadPdf = false, [FromRoute] bool downloadExcel = false)
        {
            string fileName, filePath, contentType;
            // The service receives both flags and returns the name of the file it produced under
            // Storage/Temp.
            fileName = await _workOrderService.DownloadReportNimNotValidation(date_from,date_to,downloadPdf,downloadExcel);
            filePath = Path.Combine("Storage", "Temp", fileName);
            contentType = "";
            // PDF takes precedence: a request ending /true/true is served as application/pdf. A
            // request ending /false/true gets the Excel type, and /false/false leaves contentType
            // as an empty string passed on to DownloadFile.
            if (downloadPdf)
            {
                contentType = "application/pdf";
            }
            else if (downloadExcel)
            {
                contentType = "application/vnd.ms-excel";
            }
            return fileUtility.DownloadFile(fileName, filePath, contentType);
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> SaveGlobalCommentsWorkOrder([FromBody] WorkOrderComments model)
        {
            // The body must pass validation before any comment is saved; on success the response
            // is an empty 200.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _workOrderService.SaveGlobalCommentsWorkOrder(model);
            return Ok();
        }

        [HttpGet("[action]/{id_work_order}/{id_commercial_line}")]
        public async Task<ActionResult<WorkOrderUpdateModel>> DetailWorkOrderById([FromRoute] int id_work_order,[FromRoute] int id_commercial_line, [FromRoute] int id_company)
        {
            // Only the work order and commercial line ids are forwarded to the service.
            WorkOrderUpdateModel detail = await _workOrderService.DetailWorkOrderById(id_work_order, id_commercial_line);
            return detail;
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateWorkOrder([FromBody] WorkOrderUpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The token's user id overwrites any id_user the client put in the body, and it must
            // be assigned before the service call so the update is recorded against the caller.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user = id_user;
            ResultViewModel orden = await _workOrderService.UpdateWorkOrder(model);
            return Ok(orden);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> LiquidedWorkOrder([FromBody] LiquidedWorkOrderView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Same ordering as UpdateWorkOrder: id_user is taken from the token and written into
            // the model before the service sees it.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user = id_user;
            await _workOrderService.LiquidedWorkOrder(model);
            return Ok();
        }

        /// <summary>
        /// The amounts are looked up for the calling user, from the token, together with the branch
        /// id from the path.
        /// </summary>
        [HttpGet("[action]/{id_brach}")]
        public async Task<ActionResult<WorkOrderCut>> DetailAmount([FromRoute] int id_brach )
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            int id_user = ITokenUtility.ObtenerUsuario(User);
            WorkOrderCut details = await _workOrderService.DetailAmount(id_user, id_brach);
            return Ok(details);
        }

        [HttpPut("{id_work_order}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateFilesPatient([FromRoute] int id_work_order, [FromForm] FilesPatientViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The files are bound from multipart form data ([FromForm]), not JSON, so clients must
            // post the form fields that FilesPatientViewModel defines.
            await _workOrderService.UpdateFilesPatient(id_work_order, model);
            return Ok();
        }

        [HttpGet("[action]{id_commercial_line}")]
        public async Task<ActionResult<WorkOrderDashboard>> DetailDashboard([FromRoute] int id_commercial_line, string nim = null, string date_from = null, string date_to = null, int? status_work_order = null, int? id_user = null, int? id_company = null, int? is_pending = null)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Every filter except the commercial line is an optional query value; the nullable
            // ints stay null when absent, and id_user here is a filter value supplied by the
            // client, not the token's user.
            WorkOrderDashboard detail = await _workOrderService.DetailDashboard(id_commercial_line, nim, date_from,date_to,status_work_order,id_user, id_company, is_pending);
            return Ok(detail);
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<WorkOrderDashboard>> DetailDashboardbyNim( string nim)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Unlike DetailDashboard, the user scope comes from the token, and only nim is read
            // from the query string.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            WorkOrderDashboard detail = await _workOrderService.DetailDashboardbyNim(id_user, nim);
            return Ok(detail);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateStatusWorkOrder(WorkOrderUpdateStatus model, int id_estatus_order)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Only the body model and the token's user id reach the service; the status the
            // service applies comes from what the model carries.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            await _workOrderService.UpdateStatusWorkOrder(model, id_user);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<Bi>>> DetailPbi()
        {
            List<Bi> detail = await _workOrderService.DetailPbi();
            return detail;
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<List<ExamSpecimenCheck>>> GetWorkOrdersFromRangeNim2(DataFromRangeNim model)
        {
            // Takes the same range input as GetWorkOrdersFromRangeNim but returns specimen-check
            // rows instead of work-order rows.
            List<ExamSpecimenCheck> workOrderViewModel = await _workOrderService.GetWorkOrdersFromRangeNim2(model);
            return workOrderViewModel;
        }

        /// <summary>
        /// Like ListWorkOrder, four values share one comma-separated path segment, with the section
        /// filter in the body. specimen is a nullable query flag that stays null when omitted, so
        /// the service can tell no filter apart from an explicit false.
        /// </summary>
        [HttpPost("[action]/{date1},{date2},{id_branch},{id_estatus}")]
        public async Task<ActionResult<List<ListFilterWorkOrder>>> ListPending([FromRoute] string date1, string date2, int id_branch, int id_estatus, [FromBody] List<ListSectionsWorkSheetDay> filtro_secciones, [FromQuery] bool? specimen = null)
        {
            List<ListFilterWorkOrder> workOrderViewModel = await _workOrderService.ListPending(date1, date2, id_branch, id_estatus, filtro_secciones, specimen);
            return workOrderViewModel;
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CancelWorkOrder([FromBody] CancelWorkOrderView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The cancelling user comes from the token and is written into the model before the
            // service runs.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user = id_user;
            await _workOrderService.CancelWorkOrder(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> SaveDevolution([FromBody] WorkOrderSaveDevolution model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The devolution is recorded against the token's user, set on the model before the
            // service call.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user = id_user;
            await _workOrderService.SaveDevolution(model);
            return Ok();
        }


        /// <summary>
        /// Both dates are path segments; date2 binds from the route because its name matches the
        /// template.
        /// </summary>
        [HttpGet("[action]/{date1}/{date2}")]
        public async Task<ActionResult<List<ListGlobal>>> ListGlobalCash([FromRoute] string date1, string date2)
        {
            List<ListGlobal> workOrderViewModel = await _workOrderService.ListGlobalCash(date1, date2);
            return workOrderViewModel;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ListGlobalSearch>> DetailCashFlowGlobal()
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            int id_user = ITokenUtility.ObtenerUsuario(User);
            // The global cash flow is looked up for the calling user only, identified by the
            // token.
            ListGlobalSearch detail = await _workOrderService.DetailCashFlowGlobal(id_user);
            return Ok(detail);
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListHistoricGlobal>>> DetailCash([FromBody] GetListHistoric model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            int id_user = ITokenUtility.ObtenerUsuario(User);
            // The historic cash query combines the token's user id with the filters in the body.
            List<ListHistoricGlobal> detail = await _workOrderService.DetailCash(id_user, model);
            return Ok(detail);
        }

        [HttpGet("[action]/{id_branch}")]
        public async Task<ActionResult<List<ListPendingCredit>>> DetailCredit([FromRoute] int id_branch)
        {
            List<ListPendingCredit> detail = await _workOrderService.DetailCredit(id_branch);
            return Ok(detail);
        }

        [HttpGet("[action]/{id_branch}")]
        public async Task<ActionResult<WorkOrderCashCredit>> DetailCreditCash([FromRoute] int id_branch, string date_from = null, string date_to = null)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The branch is required in the path; the date range comes from optional query values
            // that reach the service as null when omitted.
            WorkOrderCashCredit detail = await _workOrderService.DetailCreditCash(id_branch,date_from, date_to);
            return Ok(detail);
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<UsersViewModel>>> ListUser()
        {
            List<UsersViewModel> detail = await _workOrderService.ListUser();
            return detail;
        }
        

        [HttpDelete("[action]/{id_work_order_doctor}")]
        public async Task<ActionResult<WorkOrderDoctorViewModel>> DeleteDoctor([FromRoute] int id_work_order_doctor)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Responds with an empty 200; the declared WorkOrderDoctorViewModel type is not filled
            // in.
            await _workOrderService.DeleteDoctor(id_work_order_doctor);
            return Ok();
        }

        [HttpPost("[action]/{id_work_order}")]
        public async Task<ActionResult<WorkOrderDoctorViewModel>> SaveDoctor([FromRoute] int id_work_order, int id_doctor)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The work order id comes from the path and id_doctor from the query string, since it
            // is not in the route template.
            await _workOrderService.SaveDoctor(id_work_order,id_doctor);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<PageResult <ListPendingWorkOrder> >> GetListPending([FromQuery] IPaginationUtility pagination, [FromQuery] int? id_branch = null)
        {
            // The pagination object is a complex type bound field by field from query-string keys;
            // id_branch stays null when omitted and is passed to the service as null.
            PageResult<ListPendingWorkOrder> pageResult = await  _workOrderService.GetListPending(pagination, id_branch);
            return Ok(pageResult);
        }

        [HttpGet("[action]/{id_work_order}")]
        public async Task<ActionResult<List<ListExamProfileStatusView>>> GetExambyWorkOrder([FromRoute] int id_work_order)
        {
            // Wrapping the list in Ok gives the same 200 JSON response that returning the list
            // directly would give.
            List<ListExamProfileStatusView> exams = await _workOrderService.GetExambyWorkOrder(id_work_order);
            return Ok(exams);
        }
    }
}

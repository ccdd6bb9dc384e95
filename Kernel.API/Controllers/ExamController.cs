/*
 * Exposes exam configuration, analyte setup, formula checks, pricing, result capture, release and
 * validation as HTTP endpoints under api/Exam. Each action binds its input from the route, query
 * string, JSON body or form data and passes it to the injected IExamService, which does the work
 * and supplies every result. Many actions that take input check ModelState first and return 400
 * without calling the service. Capture, release and validation actions also pass the calling
 * user's id, read from the request principal. The controller holds no per-request state beyond the
 * service reference and one static file helper used for downloads.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.ResultCapture;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    /// <summary>
    /// [controller] resolves to Exam, and most actions add their own name through [action]. So
    /// Update is reached at PUT api/Exam/Update, while Create and Delete use the bare api/Exam
    /// route, with Delete adding the id segment.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class ExamController : ControllerBase
    {
        /// <summary>
        /// The only dependency, supplied by the constructor. Every action calls exactly one of its
        /// methods, except DownloadResultsImagenology, which also uses the static file helper.
        /// </summary>
        private readonly IExamService _examService;

        public ExamController(IExamService examService)
        {
            _examService = examService;
        }

        /// <summary>
        /// Create a new exam
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            // On failure, the 400 body holds the binding and validation errors keyed by field
            // name, and the service is never reached.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Whatever the service returns for the new exam is sent back unchanged as the 200
            // body.
            var exam = await _examService.Create(model);
            return Ok(exam);
        }

        /// <summary>
        /// Update an existing exam
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
             // Unlike Create, nothing comes back from the service, so a successful update is an
             // empty 200.
             await _examService.Update(model);
            
            return Ok();
        }

        /// <summary>
        /// List exams with pagination and filters
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<PageResult<ExamViewModel>>> List([FromQuery] IPaginationUtility pagination, [FromQuery] string? search = null,[FromQuery] bool? is_referenced = null,[FromQuery] bool? is_simple = null, [FromQuery] int? id_section = null, [FromQuery] bool? individual_sale = null, [FromQuery] bool? is_critic = null, [FromQuery] bool? is_complete = null,[FromQuery] bool? is_micro = null, [FromQuery] bool? show_also_micro = null)
        {
            // Every filter is optional and nullable, so a flag the caller leaves out reaches the
            // service as null, distinct from an explicit false. Query keys are the snake_case
            // parameter names. For example, GET api/Exam/List?search=glu&is_micro=true binds
            // search to "glu" and is_micro to true and leaves the other flags null. The pagination
            // object is bound from the same query string.
            var result = await _examService.List(pagination, search, is_referenced, is_simple, id_section, individual_sale, is_critic, is_complete, is_micro, show_also_micro);
            return result;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<ReferenceExamsModel>>> ListReferenceExams()
        {
            // Returning the list converts implicitly to ActionResult, giving a 200 with the list
            // as body. If the service returns null, ASP.NET Core's default formatters answer 204
            // instead.
            var result = await _examService.ListReferenceExams();
            return result;
        }

        /// <summary>
        /// id_exam is the last path segment, so GET api/Exam/ListSimpleExams/12 calls the service
        /// with 12.
        /// </summary>
        [HttpGet("[action]/{id_exam}")]
        public async Task<ActionResult<List<ExamViewModel>>> ListSimpleExams([FromRoute] int id_exam)
        {
            var result = await _examService.ListSimpleExams(id_exam);
            return result;
        }
        
        
        /// <summary>
        /// List exams with their details
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<DetailViewModel>>> ListDetail()
        {
            // Takes no paging or filters, unlike List, so the size of the response depends
            // entirely on what the service returns.
            var result = await _examService.ListDetail();
            return result;
        }

        /// <summary>
        /// Delete an exam
        /// </summary>
        [HttpDelete("{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_exam)
        {
            // For an action whose only input is an int route value, ModelState is invalid only
            // when the segment cannot be parsed as an int.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Exceptions from the service are not caught here, so they reach the pipeline's error
            // handling. A normal return always produces an empty 200.
            await _examService.Delete(id_exam);
            return Ok();
        }

        /// <summary>
        /// Create or update analytes for an exam
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateOrUpdateAnalytes([FromBody] List<CreateOrUpdateAnalyteViewModel> model)
        {
            // The whole list is bound from one JSON array. A single invalid element makes
            // ModelState invalid, so the request is rejected before any element is passed on.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Creation and update go through one call for the whole list. The service decides
            // which applies to each element.
            await _examService.CreateOrUpdateAnalytes(model);
            return Ok();
        }

        /// <summary>
        /// Delete an analyte by ID
        /// </summary>
        [HttpDelete("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteAnalyte([FromRoute] int id_analyte)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Like Delete, the id comes only from the route, and success is an empty 200.
            await _examService.DeleteAnalyte(id_analyte);
            return Ok();
        }

        /// <summary>
        /// Get all analytes for a specific exam
        /// </summary>
        [HttpGet("[action]/{id_exam}")]
        public async Task<ActionResult<List<AnalyesFromExamViewModel>>> GetAnalytesFromExam([FromRoute] int id_exam)
        {
            // Reads by exam id from the route. The service's list becomes the body.
            var result = await _examService.GetAnalytesFromExam(id_exam);
            return result;
        }

        /// <summary>
        /// Get exam details by ID
        /// </summary>
        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ExamViewModel>> GetExam([FromRoute] int id_exam, [FromQuery] bool validation_strict = false)
        {
            // validation_strict defaults to false when the query key is absent. For example,
            // api/Exam/GetExam/7?validation_strict=true passes true.
            var result = await _examService.GetExam(id_exam, validation_strict);
            return result;
        }


        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<GroupAnalyteViewModel>>> GetGroupAnalytes([FromRoute] int id_exam)
        {
            // Returns the service's group list for the exam in the route.
            var result = await _examService.GetGroupAnalytes(id_exam);
            return result;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<TypeAnalyteViewModel>>> GetTypeAnalytes([FromQuery] bool is_micro = false)
        {
            // is_micro defaults to false, so GET api/Exam/GetTypeAnalytes passes false and
            // ?is_micro=true switches it.
            var result = await _examService.GetTypeAnalytes(is_micro);
            return result;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public IActionResult ValidarFormula([FromBody] ComputeViewModel model)
        {
            // Synchronous: the service's answer is wrapped in a 200 as it stands. Unless the
            // service throws, the outcome of the check travels in the body, not in the status
            // code.
            return Ok( _examService.ValidarFormula(model));
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public IActionResult TestearFormula([FromBody] TestComputeViewModel model)
        {
            // Same synchronous pattern as ValidarFormula, but with the TestComputeViewModel body
            // and the service's TestearFormula.
            return Ok(_examService.TestearFormula(model));
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public IActionResult GetFuncionesFormula()
        {
            // Takes no input. Whatever the service returns is wrapped in a 200.
            return Ok(_examService.GetFuncionesFormula());
        }

        [HttpGet("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AnalyteNumberRangeViewModel>>> GetAnalyteNumberCustomValues([FromRoute] int id_analyte)
        {

            // One analyte id from the route, forwarded as is.
            var result = await _examService.GetAnalyteNumberCustomValues(id_analyte);
            return result;
        }

        [HttpGet("[action]/{id_analyte}")]
        public async Task<ActionResult<List<AnalyteAgeGenderRangeViewModel>>> GetAnalyteAgeGenderRangesFromAnalyte([FromRoute] int id_analyte)
        {
            // Shares one service method with GetAnalyteAgeGenderRangesFromAnalyteHistory. This
            // endpoint passes the route analyte id first and 0 in the work-order analyte slot.
            var result = await _examService.GetAnalyteAgeGenderRangesFromAnalyte(id_analyte, 0);
            return result;
        }

        [HttpGet("[action]/{id_work_order_exam_analyte}")]
        public async Task<ActionResult<List<AnalyteAgeGenderRangeViewModel>>> GetAnalyteAgeGenderRangesFromAnalyteHistory([FromRoute] int id_work_order_exam_analyte)
        {
           
            // The mirror of the previous action: 0 for the analyte id and the route value second.
            // For example, .../GetAnalyteAgeGenderRangesFromAnalyteHistory/45 calls the service
            // with (0, 45).
            var result = await _examService.GetAnalyteAgeGenderRangesFromAnalyte(0 , id_work_order_exam_analyte);
            return result;
        }

        [HttpGet("[action]/{id_analyte}")]
        public async Task<ActionResult<List<AnalyteTextAlertViewModel>>> GetAnalyteTextAlerts([FromRoute] int id_analyte)
        {
            // Unlike number alerts, the text alerts call takes only the analyte id and has no
            // history counterpart here.
            var result = await _examService.GetAnalyteTextAlerts(id_analyte);
            return result;
        }

        [HttpGet("[action]/{id_analyte}")]
        public async Task<ActionResult<List<AnalyteNumberAlertViewModel>>> GetAnalyteNumberAlerts([FromRoute] int id_analyte)
        {
            // Same pairing as the age and gender ranges: the analyte id first and 0 for the
            // work-order analyte id.
            var result = await _examService.GetAnalyteNumberAlerts(id_analyte, 0);
            return result;
        }

        [HttpGet("[action]/{id_work_order_exam_analyte}")]
        public async Task<ActionResult<List<AnalyteNumberAlertViewModel>>> GetAnalyteNumberAlertsHistory([FromRoute] int id_work_order_exam_analyte)
        {
            // History variant: (0, id_work_order_exam_analyte). For example,
            // /GetAnalyteNumberAlertsHistory/45 calls the service with (0, 45).
            var result = await _examService.GetAnalyteNumberAlerts(0, id_work_order_exam_analyte);
            return result;
        }
        /// <summary>
        /// Delete an age and gender range of an analyte by ID
        /// </summary>
        [HttpDelete("[action]/{id_analyte_age_gender_range}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteAnalyteAgeGenderRange([FromRoute] int id_analyte_age_gender_range)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Removes one range by its own id rather than by analyte, and returns an empty 200.
            await _examService.DeleteAnalyteAgeGenderRange(id_analyte_age_gender_range);
            return Ok();
        }

        [HttpDelete("[action]/{id_analyte_number_custom_value}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteAnalyteNumberCustomValues([FromRoute] int id_analyte_number_custom_value)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Deletes one custom numeric value by its own id.
            await _examService.DeleteAnalyteNumberCustomValues(id_analyte_number_custom_value);
            return Ok();
        }

        [HttpDelete("[action]/{id_analyte_number_alert}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteAnalyteNumberAlert([FromRoute] int id_analyte_number_alert)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Deletes one numeric alert by its own id.
            await _examService.DeleteAnalyteNumberAlert(id_analyte_number_alert);
            return Ok();
        }

        [HttpDelete("[action]/{id_analyte_text_alert}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteAnalyteTextAlert([FromRoute] int id_analyte_text_alert)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Deletes one text alert by its own id.
            await _examService.DeleteAnalyteTextAlert(id_analyte_text_alert);
            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> OrderAnalytes([FromBody] List<OrderAnalytesGroupViewModel> model)
        {
            // There is no ModelState check here, so the bound list reaches the service as it
            // arrived.
            await _examService.OrderAnalytes(model);
            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> OrderAnalytesPrint([FromBody] List<OrderAnalytesGroupViewModel> model)
        {
            // Same payload type as OrderAnalytes but sent to OrderAnalytesPrint, so the two
            // endpoints drive separate service operations.
            await _examService.OrderAnalytesPrint(model);
            return Ok();
        }


        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public IActionResult ValidarFormulaComplex([FromBody] ComputeViewModel model)
        {
            // Same ComputeViewModel body as ValidarFormula but checked by the complex variant.
            // GetAnalyteComplex returns that same type, so a stored formula can be read and posted
            // back here unchanged.
            return Ok(_examService.ValidarFormulaComplex(model));
        }

        [HttpGet("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ComputeViewModel>> GetAnalyteComplex([FromRoute] int id_analyte)
        {
            // Returns the complex formula data of one analyte as a ComputeViewModel.
            var result = await _examService.GetAnalyteComplex(id_analyte);
            return result;
        }

        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AnalyteAvailableViewModel>>> GetAnalytesAvailableFromExam([FromRoute] int id_exam)
        {
            // Returns the service's list of available analytes for the exam in the route.
            var result = await _examService.GetAnalytesAvailableFromExam(id_exam);
            return result;
        }

        /// <summary>
        /// All seven values share one path segment separated by commas. [ApiController] binds each
        /// parameter whose name appears in the route template from the route, so only is_membership
        /// comes from the query. Example: GET
        /// api/Exam/GetPriceFromExam/5,1,2,0,0,0,false?is_membership=true.
        /// </summary>
        [HttpGet("[action]/{id_exam},{id_branch},{id_commercial_line},{id_client},{id_company},{id_doctor},{stric_validation}")]
        public async Task<ActionResult<ExamWhitPrice>> GetPriceFromExam([FromRoute] int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, [FromQuery] bool? is_membership = null)
        {
            // The eighth service argument is always true from this endpoint, and the caller cannot
            // change it. is_membership is passed through as null when the query key is absent.
            var result = await _examService.GetPriceFromExam(id_exam, id_branch, id_commercial_line, id_client, id_company, id_doctor, stric_validation, true,is_membership);
            return result;
        }

        [HttpGet("[action]/{id_section}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<GetExamSectionsViewModel>>> GetExamSections([FromRoute] int id_section)
        {
            // Section id from the route, forwarded unchanged.
            var result = await _examService.GetExamSections(id_section);
            return result;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<GetReferencedExams>>> GetReferencedTest([FromQuery] string query)
        {
            // The search text comes from the query key named query, for example ?query=glu.
            var result = await _examService.GetReferencedTest(query);
            return result;
        }

        /// <summary>
        /// Both ids share one comma-separated segment bound from the route, for example GET
        /// api/Exam/UpdateDefaultExternalLaboratory/12,3.
        /// </summary>
        [HttpGet("[action]/{id_exam},{id_external_laboratory}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateDefaultExternalLaboratory([FromRoute] int id_exam , int id_external_laboratory)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _examService.UpdateDefaultExternalLaboratory(id_exam , id_external_laboratory);
            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<CaptureResultViewModel>> GetCaptureResults([FromBody] CaptureFromNimModel model)
        {
            // The body model is read from JSON on a POST, and the service's CaptureResultViewModel
            // is returned as the 200 body.
            var result = await _examService.GetCaptureResults(model);
            return result;
        }

        [HttpGet("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<PrecodedTextCapture>>> GetPrecodedTexts([FromRoute] int id_analyte )
        {
            // Returns the precoded texts for the analyte in the route.
            var result = await _examService.GetPrecodedTexts(id_analyte);
            return result;
        }

        [HttpGet("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<PrecodedTextCapture>>> GetAvailablesPrecodedText([FromRoute] int id_analyte)
        {
            // Uses the same PrecodedTextCapture type as GetPrecodedTexts but a separate service
            // call.
            var result = await _examService.GetAvailablesPrecodedText(id_analyte);
            return result;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ItemAnalyteCapture>>> SaveCaptureResults([FromBody] SaveCapture saveCapture  )
        {
            
            // User is the principal set by the authentication middleware. The id extracted from it
            // is passed to the service along with the capture.
            var id_user = ITokenUtility.ObtenerUsuario(User);
            var result = await _examService.SaveCaptureResults(saveCapture , id_user);
            // Wrapping in Ok makes no difference to the response compared with returning the list
            // directly: both give a 200 with the list as body.
            return Ok(result);
        }


        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> SaveCaptureResultsImagenology([FromForm] saveCaptureImagenology model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The user id is taken only after validation passes, so an invalid form never reaches
            // the token lookup.
            var id_user = ITokenUtility.ObtenerUsuario(User);
            await _examService.SaveCaptureResultsImagenology(model, id_user);
            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<bool>> ReleaseExam([FromBody] ReleaseExam releaseExam)
        {
            var id_user = ITokenUtility.ObtenerUsuario(User);
            // The bool from the service is the 200 body. A false result still arrives with status
            // 200.
            var result = await _examService.ReleaseExam(releaseExam,id_user);
            return Ok(result);
        }

        /// <summary>
        /// Libera todos los examenes pendientes de una orden de trabajo
        /// </summary>
        /// <param name="releaseWorkOrder"></param>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<DataReleaseWorkOrder>> ReleaseAll([FromBody] ReleaseWorkOrder releaseWorkOrder)
        {
            // The whole work order is handed to the service in one call along with the user id.
            // The DataReleaseWorkOrder the service builds is returned as the body.
            var id_user = ITokenUtility.ObtenerUsuario(User);
            var result = await _examService.ReleaseAll(releaseWorkOrder, id_user);
            return Ok(result);
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> ValidateAnalyte([FromBody] ReleaseExam releaseExam)
        {
            // ValidateAnalyte, ValidateProfile and ValidateExam take the same ReleaseExam body
            // plus the user id and differ only in which service method receives them. None of them
            // returns data.
            var id_user = ITokenUtility.ObtenerUsuario(User);
            await _examService.ValidateAnalyte(releaseExam, id_user);
            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> ValidateProfile([FromBody] ReleaseExam releaseExam)
        {
            var id_user = ITokenUtility.ObtenerUsuario(User);
            // Profile level of the same pattern, with an empty 200 on success.
            await _examService.ValidateProfile(releaseExam, id_user);
            return Ok();
        }


        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> ValidateExam([FromBody] ReleaseExam releaseExam)
        {
            var id_user = ITokenUtility.ObtenerUsuario(User);
            // Exam level of the same pattern, with an empty 200 on success.
            await _examService.ValidateExam(releaseExam, id_user);
            return Ok();
        }

        /// <summary>
        /// Static, so one instance is shared by every controller instance and request. It is used
        /// only by DownloadResultsImagenology.
        /// </summary>
        private static readonly IFileUtility fileUtility = new IFileUtility();
        

        /// <summary>
        /// Guardar Exames por CSV
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UploadCsv([FromForm] UploadCsv model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The form model named UploadCsv is passed to the service's UploadFile method.
            await _examService.UploadFile(model);
            return Ok();
        }

        [HttpGet("[action]/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<DataAnalyteComplex> GetDataAnalyteComplex([FromRoute] int id_analyte)
        {
            // Returns DataAnalyteComplex directly instead of an ActionResult. ASP.NET Core still
            // serializes it as the 200 body.
            var result = await _examService.GetDataAnalyteComplex(id_analyte);
            return result;
        }

        /// <summary>
        /// Delete an indication from an exam
        /// </summary>
        [HttpGet("[action]/{id_exam},{id_exam_indication}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteExamIndication([FromRoute] int id_exam, int id_exam_indication)
        {
            // There is no ModelState check. Both ids come from one comma-separated segment, for
            // example GET api/Exam/DeleteExamIndication/12,4.
            await _examService.DeleteIndicationByExam(id_exam, id_exam_indication);
            return Ok();
        }

        /// <summary>
        /// Creación y actualización de examenes relacionados con indicaciones
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateOrUpdateExamIndications([FromBody] CreateIndicationExamViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // One model carries the exam and its indications, which the service creates or updates
            // together.
            await _examService.CreateOrUpdateExamIndications(model);
            return Ok();
        }

        /// <summary>
        /// Obtener Examenes relacionados con indicaciones
        /// </summary>
        [HttpGet("[action]/{id_exam}")]
        public async Task<ActionResult<List<ListExamIndications>>> ListIndicationsByExam([FromRoute] int id_exam)
        {
            // Returns the service's indication list for the exam in the route.
            var result = await _examService.ListIndicationsByExam(id_exam);
            return result;
        }

        /// <summary>
        /// guardar extension del CSV para que contenga las indicaciones
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UploadCsvExamIndications([FromForm] UploadCsv model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Takes the same UploadCsv form model as UploadCsv, but it goes to
            // UploadFileExamIndications.
            await _examService.UploadFileExamIndications(model);
            return Ok();
        }

        [HttpGet("[action]/{id_patient}/{id_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<CharthistoricAnalitValues>> charthistoricAnalitValues([FromRoute] int id_patient, [FromRoute] int id_analyte)
        {
            // Unlike the comma-separated routes, the two ids sit in separate path segments, for
            // example GET api/Exam/charthistoricAnalitValues/8/30.
            var result = await _examService.charthistoricAnalitValues(id_patient , id_analyte);
            return result;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<Dictionary<int,string>>> GetReferencesTypes()
        {
            // A Dictionary<int,string> is serialized as a JSON object whose property names are the
            // int keys written as strings.
            var result = await _examService.GetReferencesTypes();
            return result;
        }

        [HttpGet("[action]/{id_exam}")]
        public async Task<ActionResult<ValidReleaseExamModel>> ValidReleaseExam([FromRoute] int id_exam)
        {
            // Returns the service's ValidReleaseExamModel for the exam in the route.
            var result = await _examService.ValidReleaseExam(id_exam);
            return result;
        }

        [HttpGet("[action]/{id_exam}")]
        public async Task <IActionResult> UpdateCompleteExam([FromRoute] int id_exam)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Success is an empty 200; nothing from the service is returned.
            await _examService.UpdateCompleteExam(id_exam);

            return Ok();
        }

        [HttpGet("[action]/{id_analyte_age_gender_range}")]
        public async Task<ActionResult<List<ListAnalyteTextAlerts>>> GetAnalytesTextAlertsByAgeGender([FromRoute] int id_analyte_age_gender_range)
        {
            // Follows the same pairing as the other history lookups: the route range id first and
            // 0 for the work-order analyte id.
            var result = await _examService.GetAnalytesTextAlertsByAgeGender(id_analyte_age_gender_range , 0);
            return result;
        }

        [HttpGet("[action]/{id_work_order_exam_analyte}")]
        public async Task<ActionResult<List<ListAnalyteTextAlerts>>> GetAnalytesTextAlertsByAgeGenderHistory([FromRoute] int id_work_order_exam_analyte)
        {
            // History variant: (0, id_work_order_exam_analyte).
            var result = await _examService.GetAnalytesTextAlertsByAgeGender(0, id_work_order_exam_analyte);
            return result;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> SaveCommentByAnalyte([FromBody] AnalytesCaptureComments model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Saves the bound comment model, then answers with an empty 200.
            await _examService.SaveCommentByAnalyte(model);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> SaveGlobalReferenceValue([FromBody] GlobalReferenceValeExam model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Paired with GlobalReferenceValue below, which returns the same
            // GlobalReferenceValeExam type for one exam.
            await _examService.SaveGlobalReferenceValue(model);

            return Ok();
        }

        [HttpGet("[action]/{id_exam}")]
        public async Task<ActionResult<GlobalReferenceValeExam>> GlobalReferenceValue([FromRoute] int id_exam)
        {
            // Returns the service's GlobalReferenceValeExam for the exam in the route.
            var result = await _examService.GlobalReferenceValue(id_exam);

            return result;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> SaveAnalytePrinChart([FromBody] AnalyteSavePrintChart model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Passes the AnalyteSavePrintChart body to the service after validation.
            await _examService.SaveAnalytePrinChart(model);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> UpdateHistoricInAnalyte([FromBody] UpdateHistoricInAnalyte model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // Passes the UpdateHistoricInAnalyte body to the service after validation.
            await _examService.UpdateHistoricInAnalyte(model);

            return Ok();
        }

        [HttpGet("[action]/{id_exam}/{id_work_order_exam}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DownloadResultsImagenology([FromRoute] int id_exam, [FromRoute] int id_work_order_exam)
        {
            // The service supplies only a file name. The path is built as a relative path, so
            // "a.pdf" becomes Storage/ExternalDocuments/a.pdf.
            var fileName = await _examService.GetResultFileImagenology(id_exam, id_work_order_exam);
            var filePath = Path.Combine("Storage", "ExternalDocuments", fileName);

            // The content type is fixed to PDF, whatever the stored file's extension.
            var type = "application/pdf";
            return fileUtility.DownloadFile(fileName, filePath, type);
        }

       [HttpGet("[action]/{id_work_order_exam}")]
        public async Task<ActionResult<int>> UpdateMethodExam([FromRoute] int id_work_order_exam)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }

            // The int from the service becomes the 200 body through ActionResult's implicit
            // conversion.
            var result = await _examService.UpdateMethodExam(id_work_order_exam);

            return result;
        }

        [HttpGet("[action]/{id_exam},{id_branch},{id_commercial_line},{id_client},{id_company},{id_doctor},{stric_validation}")]
        public async Task<ActionResult<ExamWhitPrice>> GetPriceFromExamMicro([FromRoute] int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, [FromQuery] bool? is_membership = null)
        {
            // Same comma-separated route shape and arguments as GetPriceFromExam, but sent to the
            // micro variant, again with true fixed in the eighth position.
            var result = await _examService.GetPriceFromExamMicro(id_exam, id_branch, id_commercial_line, id_client, id_company, id_doctor, stric_validation, true, is_membership);
            return result;
        }
    }
}

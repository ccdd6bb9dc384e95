/*
 * Serves report data under api/Reports: chart series of reference prices for exams, profiles and
 * external tests, the most-requested exams and profiles over a range, invoice percentages and
 * price sums per company, and an account-statement PDF. Every action passes its route and query
 * values unchanged to the injected reports service and returns what it gives, so filtering, date
 * parsing and empty ranges are handled there. The statement action is the only one that answers
 * from a file, building a path under Storage/Temp from the service's file name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Reports;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
     [Route("api/[controller]")]
    [ApiController]
    public class ReportsController : ControllerBase
    {
        private readonly IReportsService _reportsService;
        /// <summary>
        /// Static, so one instance is shared by every request and controller instance.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();

        public ReportsController(IReportsService reportService)
        {
            this._reportsService = reportService;
        }

        //! Obtener lista de los precios de referencia de los examenes
        //* GET: api/Reports/GetExamPricesChart/
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>>> GetExamPricesChart([FromQuery] int IdExam, string from, string to)
        {
            // from and to carry no attribute but bind from the query string, because
            // [ApiController] treats simple parameters absent from the route as query values; they
            // reach the service as raw strings, null when missing, and a missing IdExam arrives as
            // 0.
            var result = await _reportsService.GetExamPricesChart(IdExam, from, to);
            return Ok(result);
        }

         //! Obtener lista de los precios de referencia de los Perfiles
        //* GET: api/Reports/GetProfilePricesChart/
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>>> GetProfilePricesChart([FromQuery] int idProfile, string from, string to)
        {
            var result = await _reportsService.GetProfilePricesChart(idProfile, from, to);
            return Ok(result);
        }

        //! Obtener los examenes mas solicitados
        //* GET: api/Reports/GetExamsPopularExams
        [HttpGet("[action]/{since},{to}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ChartPopularExamsViewModel>> GetExamsPopularExams([FromRoute] string since, string to)
        {
            // Both dates sit in one route segment separated by a comma, e.g.
            // GetExamsPopularExams/a,b gives since "a" and to "b"; to has no [FromRoute] yet binds
            // from the route because its name matches a template value.
            var result = await _reportsService.GetPopularExamns(since, to);
            return result;
        }

         //! Obtener los perfiles mas solicitados
        //* GET: api/Reports/GetProfilesPopularProfiles
        [HttpGet("[action]/{since},{to}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ChartPopularExamsViewModel>> GetProfilesPopularProfiles([FromRoute] string since, string to)
        {
            // Uses the same comma-separated route as the exam ranking, and its result reuses the
            // exam chart view model.
            var result = await _reportsService.GetPopularProfile(since, to);
            return result;
        }

        //! Obtener lista de los precios de referencia de un examen
        //* GET: api/Reports/GetPricesReferenceTest/{idExam}
        [HttpGet("[action]/{idExam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>>> GetPricesReferenceTest([FromRoute] int idExam, string from = "" , string to = "", int id_external_laboratory = 0)
        {
            // Omitted query values fall back to empty strings and 0 for the laboratory, and the
            // service receives them as they are; this calls the external-test price lookup.
            var result = await _reportsService.GetPricesExternalTest(idExam, from , to, id_external_laboratory);
            return Ok(result);
        }

        //! Descargar Detalle de Estado de Cuenta
        //* POST: api/Reports/DetailStaments
        [HttpPost("[action]")]
        public async Task<IActionResult> DetailStaments([FromBody] GetInformationStamentTransactions model)
        {
            // The service runs in both branches, so the statement is produced even when only an
            // email is requested; its result is a file name.
            var result = await _reportsService.DetailStaments(model);
            var path = System.IO.Path.Combine("Storage", "Temp", result);

            if(model.send_email){
             // With send_email set the client gets a 200 with a fixed text instead of the file.
             return Ok("CORREO ENVIADO");

            }else{
            // Streams the PDF at Storage/Temp/<name>, naming the download after the service's file
            // name.
            return fileUtility.DownloadFile(result, path, "application/pdf");
            }

        }

        //! Obtener porcentaje invocie del examen
        //* GET: api/Reports/GetTestPercentageInvoice/{id_company}
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<ExamPercentageInvoiceViewModel>> GetTestPercentageInvoice(
            [FromRoute] int id_company,
            [FromQuery]  int? id_agreement = null,
            [FromQuery]  string from = null,
            [FromQuery]  string to = null,
            [FromQuery]  int? id_exam = null,
            [FromQuery]  int? id_profile = null)
        {
            // Optional query values arrive as null when omitted, so the service can tell which
            // filters were given; id_company always comes from the route.
            var result = await _reportsService.GetTestPercentageExamInvoice(id_company, id_agreement, from, to, id_exam, id_profile);
            return Ok(result);
        }

         //! Obtener Suma Examenes
        //* GET: api/Reports/GetTesSumPrices/{id_company}
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<ExamPercentageInvoiceViewModel>> GetTesSumPrices([FromRoute] int id_company, [FromQuery]  int? id_agreement = null,
            [FromQuery]  string from = null,
            [FromQuery]  string to = null,
            [FromQuery]  int? id_exam = null,
            [FromQuery]  int? id_profile = null)
        {
            // Takes the same filters as the percentage endpoint but calls the price-sum method,
            // while the declared result type stays the percentage view model.
            var result = await _reportsService.GetTestSumPrice(id_company,id_agreement, from, to, id_exam , id_profile);
            return Ok(result);
        }

    }


}

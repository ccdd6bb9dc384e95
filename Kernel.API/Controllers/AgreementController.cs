/*
 * Exposes agreement operations over HTTP and forwards each request to IAgreementService, which
 * does all the work. The controller only binds route, query and body values, rejects invalid
 * bodies with 400, and returns 200 with the service result. Most actions need the User role, while
 * status changes and return transactions need Admin and stamp the caller's id from the token into
 * the model before the service call. Several read actions carry no role attribute. Failures thrown
 * by the service are not caught here, so the exception filter turns them into responses.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Agreement;
using Kernel.Domain.DTO.Configuration.AgreementTest;
using Kernel.Domain.DTO.Security.User;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AgreementController : ControllerBase
    {


        private readonly IAgreementService _agreementService;
        public AgreementController(IAgreementService agreementService)
        {
            _agreementService = agreementService;
        }

        /// <summary>
        /// POST api/Agreement/Create goes to the service's CreateOrUpdate, whereas the PUT Update
        /// action below calls the service's separate Update method.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            // Returns 400 with the collected binding and validation errors, so the service is
            // never called with a model that failed validation.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.CreateOrUpdate(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.Update(model);
            return Ok();
        }

        /// <summary>
        /// The route has no [action] token, so the URL is DELETE api/Agreement/{id_agreement}; for
        /// example DELETE api/Agreement/12 passes 12 to the service.
        /// </summary>
        [HttpDelete("{id_agreement}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_agreement)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.Delete(id_agreement);
            return Ok();
        }

        /// <summary>
        /// The service's list converts implicitly to ActionResult, producing a 200 with the list as
        /// body without a call to Ok.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AgreementViewModel>>> List()
        {
            var response = await _agreementService.List();
            return response;
        }

        /// <summary>
        /// Declares no role attribute, and fetches through GetInformationAgreementById, not the
        /// GetAgreementById call used by GetAgreementTestId.
        /// </summary>
        [HttpGet("[action]/{id_agreement}")]
        public async Task<ActionResult<GetAgreementIdViewModel>> GetAgreementId([FromRoute] int id_agreement)
        {
            var response = await _agreementService.GetInformationAgreementById(id_agreement);
            return response;
        }
        
        [HttpGet("[action]/{id_agreement}/{id_branch}/{id_commercial_line}")]
        public async Task<ActionResult<PageResult<ListAgreementTest>>> GetAgreementTestId([FromQuery] IPaginationUtility pagination, [FromRoute] int id_agreement, [FromRoute] int id_branch, [FromRoute] int id_commercial_line, [FromQuery] string? search = null)
        {
            var response = await _agreementService.GetAgreementById(pagination, id_agreement, id_branch, id_commercial_line, search);
            return response;
        }

        [HttpGet("[action]/{id_agreement}")]
        public async Task<ActionResult<InformationAgreementViewModel>> GetInformationAgreement([FromRoute] int id_agreement)
        {
            var response = await _agreementService.GetInformationAgreement(id_agreement);
            return response;
        }

        /// <summary>
        /// The template separates its ids with commas inside one segment, as in GET
        /// api/Agreement/GetInformationExam/7,1,2?id_company=3. id_branch and id_commercial_line
        /// bind from the route because their names appear in the template. The optional company and
        /// doctor ids come from the query and stay null when absent.
        /// </summary>
        [HttpGet("[action]/{id_exam},{id_branch},{id_commercial_line}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ExamAgreementPriceViewModel>> GetInformationExam([FromRoute] int id_exam, int id_branch, int id_commercial_line, [FromQuery] int? id_company = null, int? id_doctor = null)
        {
            var response = await _agreementService.GetInformationExam(id_exam, id_branch, id_commercial_line, id_company, id_doctor);
            return response;
        }

        /// <summary>
        /// Same route shape and parameter binding as GetInformationExam, but for a profile id,
        /// returning the same price view model type.
        /// </summary>
        [HttpGet("[action]/{id_profile},{id_branch},{id_commercial_line}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ExamAgreementPriceViewModel>> GetInformationProfile([FromRoute] int id_profile, int id_branch, int id_commercial_line, [FromQuery] int? id_company = null, int? id_doctor = null)
        {
            var response = await _agreementService.GetInformationProfile(id_profile, id_branch, id_commercial_line, id_company, id_doctor);
            return response;
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateCategoryLimitCreditAgreement([FromBody] UpdateCategoryCreditAgreementViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.UpdateCategoryLimitCreditAgreement(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> UpdateStatus([FromBody] UpdateStatusViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // The authorizing user is always taken from the token's name-identifier claim,
            // overwriting any id_user_authorize the client sent; ObtenerUsuario yields 0 when that
            // claim is missing or not an integer.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user_authorize = id_user;

            await _agreementService.UpdateStatus(model);
            return Ok();
        }

        /// <summary>
        /// Removes one agreement test by its id; DeleteTestRange below does the same for a test
        /// range id, each through its own service method.
        /// </summary>
        [HttpDelete("[action]/{id_agreement_test}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteTest([FromRoute] int id_agreement_test)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.DeleteTest(id_agreement_test);
            return Ok();
        }

        [HttpDelete("[action]/{id_agreement_test_range}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteTestRange([FromRoute] int id_agreement_test_range)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _agreementService.DeleteTestRange(id_agreement_test_range);
            return Ok();
        }

        /// <summary>
        /// All three values come from the route, e.g. GET
        /// api/Agreement/GetInformationExamAgreement/3/15/x; type is passed through unchanged, with
        /// no check in the controller.
        /// </summary>
        [HttpGet("[action]/{id_company}/{examProfile}/{type}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ValidateAgreement>> GetInformationExamAgreement([FromRoute] int id_company, int examProfile, string type)
        {
            var response = await _agreementService.GetInformationAgreementFromCompany(id_company, examProfile, type);
            return response;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<CompaniesAgreements>>> ListClientsAgreements()
        {
            var response = await _agreementService.ListClientsAgreements();
            return Ok(response);
        }

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<CompanyAgreementViewModel>> ListAgreementsFromCompany([FromRoute] int id_company)
        {
            var response = await _agreementService.ListAgreementsFromCompany(id_company);
            return Ok(response);
        }

        /// <summary>
        /// Exposed as GET; passes the route's agreement id and period number to the service's
        /// UpdateFromPeriod, together with the fixed arguments false and true.
        /// </summary>
        [HttpGet("[action]/{id_agreement}/{number_period}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<CompanyAgreementViewModel>> UpdateFromPeriod([FromRoute] int id_agreement, int number_period)
        {
            var response = await _agreementService.UpdateFromPeriod(id_agreement, number_period, false, true);
            return Ok(response);
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AgreementPendingPay>>> ListAgreementsPendingPay()
        {
            var response = await _agreementService.ListAgreementsPendingPay();
            return Ok(response);
        }

        /// <summary>
        /// This and the next two chart endpoints take no input and return whatever the service
        /// computes.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ChartExpiredWalletViewModel>> GetExpiredWallet()
        {
            var response = await _agreementService.GetExpiredWallet();
            return response;
        }
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ChartMonthlySell>> GetMonthlySales()
        {
            var response = await _agreementService.GetMonthlySales();
            return response;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<PieChartViewModel>> GetPieExpiredClient()
        {
            var response = await _agreementService.GetPieExpiredClient();
            return response;
        }

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<GetAllAgreementsCompany>> GetAllAgreementsByClient([FromRoute] int id_company)
        {
            var response = await _agreementService.GetAllAgreementsByCompany(id_company);
            return response;
        }

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ReportAgreementStatus>>> GetReportAgreementStatus([FromRoute] int id_company)
        {
            var response = await _agreementService.GetReportAgreementStatus(id_company);
            return response;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> CreateReturnTransaction([FromBody] ReturnAgreementTransaction model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // As in UpdateStatus, the acting user comes from the token, replacing any id_user in
            // the posted body.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user = id_user;

            await _agreementService.CreateReturnTransaction(model);
            return Ok();
        }

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AgreementDetailReportTransaction>>> GetAgreementDetailReportTransaction([FromRoute] int id_company)
        {
            var response = await _agreementService.GetAgreementDetailReportTransaction(id_company);
            return response;
        }

        
        /// <summary>
        /// This action and ListPeriodsByAgreement declare no role attribute, unlike most actions in
        /// this controller.
        /// </summary>
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<List<AgreementByCompany>>> ListAgreementByCompany([FromRoute] int id_company)
        {
            var response = await _agreementService.ListAgreementByCompany(id_company);
            return response;
        }

        [HttpGet("[action]/{id_agreement}")]
        public async Task<ActionResult<List<PeriodsByAgreement>>> ListPeriodsByAgreement([FromRoute] int id_agreement)
        {
            var response = await _agreementService.ListPeriodsByAgreement(id_agreement);
            return response;
        }
    }
}

/*
 * Exposes company operations over HTTP as thin handlers that pass each request body or route value
 * to the injected ICompanyService and wrap what it returns. Write actions check ModelState first
 * and answer 400 with its errors before the service is touched. Read actions return the service
 * result directly as the 200 body. Routes join the controller prefix to the action name, so Create
 * answers POST api/Company/Create. Most actions need the "User" role; Create, List,
 * GetDetailBusinessName, ListBusinessNames, LoginMicrosite, Refresh and ReportCompany carry no
 * role attribute here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.Companies;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyController : ControllerBase
    {

        /// <summary>
        /// Supplied by dependency injection; every action delegates its work to it, and the
        /// controller itself keeps nothing between requests.
        /// </summary>
        private readonly ICompanyService _companyService;

        public CompanyController(ICompanyService companyService)
        {
            _companyService = companyService;
        }


        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] CreateViewmodel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Whatever the service returns for the new company becomes the 200 body.
            var result = await _companyService.Create(model);
            return Ok(result);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Only an empty 200 follows; an exception thrown by the service propagates instead of
            // reaching Ok.
            await _companyService.Update(model);


            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateBusinessName([FromBody] UpdateBusinessNameModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _companyService.UpdateBusinessName(model);

            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateOrUpdateImages([FromForm] CreateOrUpdateImages model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _companyService.CreateOrUpdateImages(model);

            return Ok();
        }


        /// <summary>
        /// Route has no action segment, so DELETE api/Company/12 passes 12 as id_branch to the
        /// service's Delete.
        /// </summary>
        [HttpDelete("{id_branch}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_branch)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _companyService.Delete(id_branch);

            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<CompanyViewModel>>> List()
        {
            var companies = await _companyService.List();
            // The awaited list converts implicitly to ActionResult, giving a 200 with the list as
            // body.
            return companies;
        }  

        /// <summary>
        /// typeClient has no binding attribute but is read from the path because its name matches
        /// the template segment, e.g. GET api/Company/ListTypeCompanies/3 passes 3.
        /// </summary>
        [HttpGet("[action]/{typeClient}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<GetCompanyViewModel>>> ListTypeCompanies(int typeClient)
        {
            var companies = await _companyService.ListTypeCompanies(typeClient);
            return companies;
        }  

        [HttpGet("[action]/{id_company}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<DetailInformationViewModel>> GetInformationCompany([FromRoute] int id_company)
        {
            var information = await _companyService.GetDetailInformationCompany(id_company);
            return information;
        }

        /// <summary>
        /// The rfc segment arrives as a raw string and goes to the service's GetInformationCompany,
        /// not the id-based lookup used just above.
        /// </summary>
        [HttpGet("[action]/{rfc}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<DetailInformationViewModel>> GetInformationCompanyByRfc([FromRoute] string rfc)
        {
            var information = await _companyService.GetInformationCompany(rfc);
            return information;
        }

        /// <summary>
        /// Declared with the DTO type itself instead of ActionResult, so whatever object the
        /// service returns is serialized as the response.
        /// </summary>
        [HttpGet("[action]/{id_company_business_name}")]
        public async Task<DetailBusinessNameModel> GetDetailBusinessName([FromRoute] int id_company_business_name)
        {
            var businessName = await _companyService.GetDetailBusinessName(id_company_business_name);
            return businessName;
        }
        
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<List<ListBusinessNameModel>>> ListBusinessNames([FromRoute] int id_company)
        {
            var businessNames = await _companyService.ListBusinessNames(id_company);
            return businessNames;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> LoginMicrosite([FromBody] LoginViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }            
            var information = await _companyService.LoginMicrosite(model);
            return Ok(information);
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> Refresh()
        {
            // Hands the service the current HttpRequest instead of a bound model, so nothing is
            // validated by this action before the call.
            var information = await _companyService.Refresh(Request);
            return Ok(information);
        }

        /// <summary>
        /// date_end also comes from the route by name match; both dates reach the service as
        /// unparsed strings, e.g. GET api/Company/ReportCompany/a/b passes "a" and "b".
        /// </summary>
        [HttpGet("[action]/{date_ini}/{date_end}")]
        public async Task<ActionResult<ReportsCompanyViewModel>> ReportCompany([FromRoute] string date_ini, string date_end)
        {
            var information = await _companyService.ReportsCompany(date_ini, date_end);
            return information;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> LoadCsvClients([FromForm] CsvClients model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }            
            await _companyService.LoadCsvClients(model);
            return Ok();
        }

    }
}

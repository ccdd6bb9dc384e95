/*
 * Serves the list of company turns from ICompanyTurnService to callers in the "User" role at GET
 * api/CompanyTurn/List. The service's list is returned as the 200 body with no filtering or paging
 * applied here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.CompanyTurn;
using Kernel.Domain.DTO.Configuration.Companies;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyTurnController : ControllerBase
    {

        private readonly ICompanyTurnService _companyTurnService;

        public CompanyTurnController(ICompanyTurnService companyTurnService)
        {
            _companyTurnService = companyTurnService;
        }


        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<CompanyTurnViewModel>>> List()
        {
            // The awaited list converts implicitly to the ActionResult.
            var companyTurns = await _companyTurnService.List();
            return companyTurns;
        }        
        
    }
}

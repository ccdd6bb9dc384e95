/*
 * Serves microsite data per company. It offers a detail lookup by company id and a paginated
 * patient list. Only a Company-role caller whose own id matches the requested company can read
 * that list.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.MicrositeCompanies;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MicrositeController : ControllerBase
    {
        private readonly IMicrositeService _micrositeService;

        public MicrositeController(IMicrositeService micrositeService)
        {
            _micrositeService = micrositeService;
        }

        /// <summary>
        /// The template has no slash between the action and the parameter, so the id is part of the
        /// same segment: GET api/Microsite/DetailMicrosite42 binds id_company 42.
        /// </summary>
        [HttpGet("[action]{id_company}")]
        public async Task<ActionResult<MicrositeViewModel>> DetailMicrosite([FromRoute] int id_company)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var resultado = await _micrositeService.DetailMicrosite(id_company);
            return Ok(resultado);
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Company")]
        public async Task<ActionResult<PageResult<MicrositeDetailPatient>>> GetListPatients([FromQuery] IPaginationUtility pagination,
            [FromQuery] int id_company, string? date_from = null, string? date_to = null, string? nim = null)
        {
            // A query id differing from the one ITokenUtility.ObtenerUsuario yields for the caller
            // throws KernelForbiddenException, so a company cannot list another company's
            // patients.
            if (id_company != ITokenUtility.ObtenerUsuario(User))
            {
                throw new KernelForbiddenException();
            }
            var result = await _micrositeService.GetListPatients(pagination, id_company, date_from, date_to, nim);
            return Ok(result);
        }
    }
}

/*
 * Returns the additional view models for an id passed in the query string, wrapped in a 200 from
 * IAdditionalService's result.
 */
using Kernel.Domain.DTO.Configuration.Additional;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AdditionalController : ControllerBase
    {

        private readonly IAdditionalService _additionalService;
        public AdditionalController(IAdditionalService additionalService)
        {
            _additionalService = additionalService;
        }

        /// <summary>
        /// Bound as POST, yet the id comes from the query rather than a body; no role attribute is
        /// declared here.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<ActionResult<List<AdditionalViewModel>>> List([FromQuery] int id_additional)
        {
            var response = await _additionalService.List(id_additional);
            return Ok(response);
        }

    }
}

/*
 * Exposes antibiogram records under api/Antibiogram and passes each request to the injected
 * IAntibiogramService. The writes (create, update and delete) require the User role and return an
 * empty 200 once the awaited service call finishes. The two reads return the service's list as the
 * response body. The controller keeps no state besides the service reference. Exceptions from the
 * service are not caught here, so they reach the ASP.NET Core pipeline.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.Domain.DTO.Configuration.Micro.Antibiograms;
    using Kernel.Domain.DTO.Configuration.Micro.IdentificationTests;
    using Kernel.Domain.DTO.Configuration.Micro.Morphologys;
    using Kernel.Domain.Interfaces;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.IdentityModel.Protocols;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class AntibiogramController : ControllerBase
    {
        #region Constructor
        private readonly IAntibiogramService _antibiogramService;

        public AntibiogramController(IAntibiogramService antibiogramService)
        {
            _antibiogramService = antibiogramService;
        }

        #endregion

        #region Public Methods
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] AntibiogramViewModel model)
        {
            // With [ApiController], an invalid body is normally rejected with 400 before the
            // action runs; this check returns the same 400 with the ModelState errors if that
            // automatic filter is turned off.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibiogramService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] AntibiogramViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibiogramService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<AntibiogramViewModel>>> List()
        {
            var response = await _antibiogramService.List();
            return response;
        }

        /// <summary>
        /// Reached as DELETE api/Antibiogram/{id}; a segment that does not parse as an int leaves a
        /// binding error, which yields 400 instead of a service call.
        /// </summary>
        [HttpDelete("{id_antibiogram}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_antibiogram)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibiogramService.Delete(id_antibiogram);
            return Ok();
        }

        /// <summary>
        /// The parameter has no binding attribute, but its name matches the route token, so
        /// [ApiController] binds it from the path; for example, GET
        /// api/Antibiogram/GetAntibiogramFromBacterium/7 passes 7.
        /// </summary>
        [HttpGet("[action]/{id_mic_bacterium}")]
        public async Task<ActionResult<List<AntibiogramViewModel>>> GetAntibiogramFromBacterium(int id_mic_bacterium)
        {
            var response = await _antibiogramService.GetAntibiogramFromBacterium(id_mic_bacterium);

            return response;

        }
        #endregion
    }
}

/*
 * Manages site records by routing each request to ISitesService and returning its result. The
 * class name lacks the Controller suffix, so [controller] resolves to api/Sites and the actions
 * sit at api/Sites/List, /Create and /Update. The write actions need the User role and check model
 * state, and Create puts the service's return value in the 200 body.
 */
using Kernel.Domain.DTO.Configuration.Sites;
using Kernel.Domain.Interfaces.Micro;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers.Micro
{
    [Route("api/[controller]")]
    [ApiController]
    public class Sites : ControllerBase
    {
        private readonly ISitesService _siteService;

        public Sites(ISitesService sitesService)
        {
            _siteService = sitesService;
        }

        /// <summary>
        /// Returning the list converts it implicitly to a 200 response with the list serialized.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<SitesViewModel>>> List()
        {
            var response = await _siteService.List();
            return response;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var response = await _siteService.Create(model);
            return Ok(response);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _siteService.Update(model);
            return Ok();
        }

        /// <summary>
        /// Delete has no action segment: DELETE api/Sites/7 passes 7 as id_mic_site.
        /// </summary>
        [HttpDelete("{id_mic_site}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_site)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _siteService.Delete(id_mic_site);
            return Ok();
        }

    }
}

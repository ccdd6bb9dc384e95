/*
 * Serves site-area records through ISiteAreasService: two list endpoints, plus create, update and
 * delete for the User role. The two List overloads share an action name but have different route
 * templates, so attribute routing picks one by whether a site id segment is present. Create
 * returns the service result in its 200 body, and update and delete answer with an empty 200.
 */
using Kernel.Domain.DTO.Configuration.SitesAreas;
using Kernel.Domain.Interfaces.Micro;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers.Micro
{
    [Route("api/[controller]")]
    [ApiController]
    public class SitesAreasController : ControllerBase
    {
        private readonly ISiteAreasService _siteAreaService;

        public SitesAreasController(ISiteAreasService sitesAreaService)
        {
            _siteAreaService = sitesAreaService;
        }

        /// <summary>
        /// GET api/SitesAreas/List/3 reaches this overload and passes 3 to the service.
        /// </summary>
        [HttpGet("[action]/{id_mic_site}")]
        public async Task<ActionResult<List<SitesAreasViewModel>>> List([FromRoute] int id_mic_site)
        {
            var response = await _siteAreaService.List( id_mic_site);
            return response;
        }


        /// <summary>
        /// GET api/SitesAreas/List with no trailing segment reaches this overload instead.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<SitesAreasViewModel>>> List()
        {
            var response = await _siteAreaService.List();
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
            var response = await _siteAreaService.Create(model);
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
            await _siteAreaService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_mic_site_area}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_site_area)
        {
            // Model state here can hold only a binding error for a non-integer id segment.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _siteAreaService.Delete(id_mic_site_area);
            return Ok();
        }

    }
}

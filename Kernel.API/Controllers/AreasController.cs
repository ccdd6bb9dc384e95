/*
 * CRUD HTTP endpoints for areas, each forwarding to IAreaService. Create, Update and Delete need
 * the User role and return an empty 200 when the service call completes. List has no Authorize
 * attribute.
 */
using Kernel.Domain.DTO.Configuration.Areas;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AreasController : ControllerBase
    {
        private readonly IAreaService _areaService;

        public AreasController(IAreaService areaService)
        {
            _areaService = areaService;
        }

        /// <summary>
        /// Create and Update take the same AreaViewModel: POST on the bare controller route creates
        /// an area, and PUT on /Update changes one.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] AreaViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _areaService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] AreaViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _areaService.Update(model);
            return Ok();
        }

        /// <summary>
        /// The same AreaViewModel used for writes is also the listing shape.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<AreaViewModel>>> List()
        {
            var areas = await _areaService.List();
            return areas;
        }

        /// <summary>
        /// The area id is the only path segment after the controller, e.g. DELETE api/Areas/4.
        /// </summary>
        [HttpDelete("{id_area}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_area)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _areaService.Delete(id_area);
            return Ok();
        }
    }
}

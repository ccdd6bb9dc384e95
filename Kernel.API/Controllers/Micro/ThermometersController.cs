/*
 * Maps create, update, list and delete requests for thermometers onto IThermometerService. Create
 * takes a different input model from update and list. Like update and delete, it returns an empty
 * 200, so no id for the new record is sent back. Create, update and delete require the User role
 * and first reject invalid model state with 400.
 */
using Kernel.Domain.DTO.Configuration.Micro.Thermometers;
using Kernel.Domain.Interfaces.Micro;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers.Micro
{
    [Route("api/[controller]")]
    [ApiController]
    public class ThermometersController : ControllerBase
    {
        private readonly IThermometerService _thermometerService;

        public ThermometersController(IThermometerService thermometerService)
        {
            _thermometerService = thermometerService;
        }

        /// <summary>
        /// There is no route template, so this is POST api/Thermometers and the action name is not
        /// part of the path.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateThermometerViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _thermometerService.Create(model);
            return Ok();
        }

        /// <summary>
        /// Update accepts the same ThermometerViewModel shape that List returns.
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] ThermometerViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _thermometerService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<ThermometerViewModel>>> List()
        {
            var response = await _thermometerService.List();
            return response;
        }

        /// <summary>
        /// DELETE api/Thermometers/2 binds 2 to id_thermometer.
        /// </summary>
        [HttpDelete("{id_thermometer}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_thermometer)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _thermometerService.Delete(id_thermometer);
            return Ok();
        }
    }
}

/*
 * Provides create, read, update and delete for preparation type transports at
 * api/PreparationTypeTransports. Every action is restricted to the "Admin" role and delegated to
 * the injected IPreparationTypeTransportService. Writes check model state first and answer 400
 * with its errors, so the service only sees inputs that passed validation.
 */
using Kernel.Domain.DTO.Configuration.PreparationTypeTransports;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PreparationTypeTransportsController : ControllerBase
    {
        private readonly IPreparationTypeTransportService _preparationTypeTransportService;
        public PreparationTypeTransportsController(IPreparationTypeTransportService preparationTypeTransportService)
        {
            this._preparationTypeTransportService = preparationTypeTransportService;
        }
        
        [HttpGet]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<PreparationTypeTransportViewModel>>> List()
        {
            var list = await this._preparationTypeTransportService.List();
            return list;
        }

        /// <summary>
        /// POST to the bare controller path. The service's create result is returned as the 200
        /// body, while Update and Delete return an empty 200.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var transportCreate = await this._preparationTypeTransportService.Create(model);
            return Ok(transportCreate);
        }

        [HttpPut]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._preparationTypeTransportService.Update(model);
            return Ok();
        }

        /// <summary>
        /// For example, DELETE api/PreparationTypeTransports/7 binds id_preparation_type_transport
        /// = 7 from the path.
        /// </summary>
        [HttpDelete("{id_preparation_type_transport}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_preparation_type_transport)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._preparationTypeTransportService.Delete(id_preparation_type_transport);
            return Ok();
        }
    }
}

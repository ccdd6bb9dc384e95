/*
 * Exposes printer point maintenance at api/PrinterPoints for callers in the "Admin" role, passing
 * each call to the injected IPrinterPointService. List returns the service's collection directly.
 * Create, Update and Delete first reject invalid model state with a 400 listing the errors.
 */
using Kernel.Domain.DTO.Configuration.PrinterPoints;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PrinterPointsController : ControllerBase
    {
        private readonly IPrinterPointService _printerPointService;
        public PrinterPointsController(IPrinterPointService printerPointService)
        {
            this._printerPointService = printerPointService;
        }
        
        [HttpGet]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<PrinterPointViewModel>>> List()
        {
            var list = await this._printerPointService.List();
            return list;
        }

        /// <summary>
        /// POST api/PrinterPoints: whatever the service returns from Create becomes the 200 body.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var serviceCreate = await this._printerPointService.Create(model);
            return Ok(serviceCreate);
        }

        [HttpPut]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._printerPointService.Update(model);
            return Ok();
        }

        /// <summary>
        /// The id is a path segment, for example DELETE api/PrinterPoints/12. The call answers an
        /// empty 200 once the service finishes.
        /// </summary>
        [HttpDelete("{id_printer_point}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_printer_point)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._printerPointService.Delete(id_printer_point);
            return Ok();
        }
    }
}

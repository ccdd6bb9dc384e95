/*
 * Serves pay method operations under api/PayMethod for callers in the "User" role, delegating each
 * request to the injected IPayMethodService. Create and Update validate their JSON body and answer
 * 400 with model-state errors on failure, otherwise an empty 200. Delete takes its id from the
 * path.
 */
using Kernel.Domain.DTO.Configuration.PayMethod;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PayMethodController : ControllerBase
    {
        private readonly IPayMethodService _payMethodService;
        public PayMethodController(IPayMethodService payMethodService)
        {
            this._payMethodService = payMethodService;
        }
        
        /// <summary>
        /// Routed by "[action]", so creation is POST api/PayMethod/Create rather than the bare
        /// controller path, and no created entity is returned.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._payMethodService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._payMethodService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_pay_method}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_pay_method)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._payMethodService.Delete(id_pay_method);
            return Ok();
        }

        /// <summary>
        /// Both flags are optional query values. Omitting them sends (true, false) to the service,
        /// while ?visibility_invoice=true sends (true, true).
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<PayMethodViewModel>>> List([FromQuery] bool visibility_work_order = true, [FromQuery] bool visibility_invoice = false)
        {
            var list = await this._payMethodService.List(visibility_work_order, visibility_invoice);
            return list;
        }
    }
}

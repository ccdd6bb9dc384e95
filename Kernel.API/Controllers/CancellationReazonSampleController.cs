/*
 * Routes maintenance of cancellation-reason samples to ICancellationReazonSampleService. It covers
 * create, list, update and delete of single records, plus a bulk upload from a form. Each write
 * action rejects an invalid model state with 400 before calling the service and returns an empty
 * 200 once the service completes. No authorization attribute appears on this controller or on any
 * of its actions.
 */
using Kernel.Domain.DTO.Configuration.CancellationReazonSample;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class CancellationReazonSampleController : ControllerBase
    {
        private readonly ICancellationReazonSampleService _cancellationReazonSampleService;

        public CancellationReazonSampleController(ICancellationReazonSampleService cancellationReazonSampleService)
        {
            _cancellationReazonSampleService = cancellationReazonSampleService;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cancellationReazonSampleService.Create(model);
            return Ok();
        }

        /// <summary>
        /// Wrapped in Ok, so a completed call answers 200 and an empty result still comes back as
        /// [].
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListCancellationReazonSample>>> List()
        {
            var list = await _cancellationReazonSampleService.List();
            return Ok(list);
        }

        /// <summary>
        /// The route carries the action name before the id, e.g. DELETE
        /// api/CancellationReazonSample/Delete/4.
        /// </summary>
        [HttpDelete("[action]/{id_cancellation_reazon_sample}")]
        public async Task<IActionResult> Delete([FromRoute] int id_cancellation_reazon_sample)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cancellationReazonSampleService.Delete(id_cancellation_reazon_sample);
            return Ok();
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> Update([FromBody] UpdateCancellationReazonModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cancellationReazonSampleService.Update(model);
            return Ok();
        }

        /// <summary>
        /// [FromForm] binds FormMassive from the request's form data rather than from a JSON body,
        /// and the bound form is passed whole to the service's mass-upload method.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> UploadCancellationReazon([FromForm] FormMassive form)
        {
            if (!ModelState.IsValid)
            {
                return  BadRequest(ModelState);
            }

            await _cancellationReazonSampleService.MassiveUploadCancellationReazon(form);
            return Ok();
        }
    }
}

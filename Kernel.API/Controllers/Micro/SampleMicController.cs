/*
 * Handles create, update, delete, list and text search for sample records by passing each request
 * to ISampleMicService. Create, update and delete require the User role and validate model state
 * first; List and SearchSampleMic carry no Authorize attribute. Create returns the service's
 * result in the 200 body, while update and delete return an empty 200.
 */
using Kernel.Domain.DTO.Configuration.Micro.SampleMic;
using Kernel.Domain.Interfaces.Micro;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers.Micro
{
    [Route("api/[controller]")]
    [ApiController]
    public class SampleMicController : ControllerBase
    {
        private readonly ISampleMicService _sampleMicService;

        public SampleMicController(ISampleMicService sampleMicService)
        {
            _sampleMicService = sampleMicService;
        }

        /// <summary>
        /// Plain [HttpPost] with no template makes this POST api/SampleMic, while Update sits at
        /// PUT api/SampleMic/Update.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var response = await _sampleMicService.Create(model);
            return Ok(response);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateMicViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _sampleMicService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_mic_sample}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_sample)
        {
            // With only an int route value, model state can fail only when the segment does not
            // parse, as in DELETE api/SampleMic/abc.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _sampleMicService.Delete(id_mic_sample);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<SampleMicViewModel>>> List()
        {
            var response = await _sampleMicService.List();
            return response;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<SearchSampleMic>>> SearchSampleMic([FromQuery] string query)
        {
            var response = await _sampleMicService.SearchSampleMic(query);
            return response;
        }
    }
}

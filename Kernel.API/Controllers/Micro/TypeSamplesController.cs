/*
 * Exposes sample-type records through ITypeSamplesService with list, create, update, delete and
 * search endpoints. Only the write actions require the User role, and each checks model state and
 * returns 400 with its errors before any service call. Create puts the service result in the 200
 * body, update and delete return an empty 200, and list and search return the service's list
 * unchanged.
 */
using Kernel.Domain.DTO.Configuration.TypeSamples;
using Kernel.Domain.Interfaces.Micro;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers.Micro
{
    [Route("api/[controller]")]
    [ApiController]
    public class TypeSamplesController : ControllerBase
    {
        private readonly ITypeSamplesService _typeSampleService;

        public TypeSamplesController(ITypeSamplesService typeSampleService)
        {
            _typeSampleService = typeSampleService;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<TypeSamplesViewModel>>> List()
        {
            var response = await _typeSampleService.List();
            return response;
        }

        /// <summary>
        /// Unlike the Create in SampleMicController, this one is at POST api/TypeSamples/Create
        /// because its template contains the [action] token.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var response = await _typeSampleService.Create(model);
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
            await _typeSampleService.Update(model);
            return Ok();
        }

        /// <summary>
        /// DELETE api/TypeSamples/5 passes 5 as id_mic_type_sample; the path has no action segment.
        /// </summary>
        [HttpDelete("{id_mic_type_sample}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_type_sample)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _typeSampleService.Delete(id_mic_type_sample);
            return Ok();
        }

        /// <summary>
        /// Example: GET api/TypeSamples/SearchTypeSample?query=abc sends "abc" to the service, and
        /// leaving out query sends null.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<SearchTypeSample>>> SearchTypeSample([FromQuery] string query)
        {
            var response = await _typeSampleService.SearchTypeSample(query);
            return response;
        }
    }
}

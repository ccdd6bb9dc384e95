/*
 * Manages sections through two sets of endpoints under api/Section. The first set is
 * role-protected Create, Update and Delete plus an unprotected List for application users. The
 * second set is CreateAPI, UpdateAPI, UpdateStatusAPI and ListAPI for external callers. These
 * external endpoints use no role authorization; each compares a token query parameter with the
 * API:Token configuration value and returns 401 on mismatch before validating or calling the
 * service. All actions otherwise hand their input to ISectionService and return 200.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Apis.SectionaApi;
using Kernel.Domain.DTO.Configuration.Section;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SectionController : ControllerBase
    {
        private readonly ISectionService _sectionService;
        /// <summary>
        /// Read only to obtain API:Token for the external endpoints.
        /// </summary>
        private readonly IConfiguration _config;

        public SectionController(ISectionService sectionService, IConfiguration config)
        {
            _sectionService = sectionService;
            _config = config;
        }

        [HttpPost]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sectionService.Create(model);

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

            await _sectionService.Update(model);

            return Ok();
        }

        /// <summary>
        /// is_imagenology is a required route segment in this template, so the C# default of false
        /// does not make it optional; a request must name a value, as in GET api/Section/List/true.
        /// </summary>
        [HttpGet("[action]/{is_imagenology}")]
        public async Task<ActionResult<List<SectionViewModel>>> List([FromRoute] bool is_imagenology = false)
        {
            return await _sectionService.List(is_imagenology);
        }

        [HttpDelete("{id_section}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_section)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sectionService.Delete(id_section);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> CreateAPI([FromBody] CreateViewModelApi model, [FromQuery] string token)
        {
            // The token is checked before model validation, so a wrong token yields 401 even when
            // the body is also invalid.
            string SecretToken = _config["API:Token"];
            if (SecretToken != token)
            {
                return Unauthorized();
            }
            // Reached only after the token matches, so invalid bodies from authorized callers get
            // 400.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sectionService.CreateAPI(model);

            return Ok();
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateAPI([FromBody] UpdateViewModelApi model, [FromQuery] string token)
        {
            string SecretToken = _config["API:Token"];
            if (SecretToken != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sectionService.UpdateAPI(model);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> UpdateStatusAPI([FromBody] UpdateStatusApi model, [FromQuery] string token)
        {
            string SecretToken = _config["API:Token"];
            if (SecretToken != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sectionService.UpdateStatusAPI(model);

            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListSectionApi>>> ListAPI([FromQuery] string token)
        {
            // ListAPI has no body to validate, so the token comparison is its only check before
            // the service call.
            string SecretToken = _config["API:Token"];
            if (SecretToken != token)
            {
                return Unauthorized();
            }

            return await _sectionService.ListAPI();
        }
    }
}

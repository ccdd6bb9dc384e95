/*
 * Accepts create, update, delete and list requests for series and folio settings and forwards each
 * to ISettingsSeriesFoliosService. The write actions require the User role and check model state
 * before calling the service. They answer 200 with no body, so callers receive no created id or
 * updated record. List filters by branch from the route and optionally by document type and
 * status.
 */
using Kernel.Domain.DTO.Configuration.Cfdi.SettingsSeriesFolios;
using Kernel.Domain.Interfaces.Cfdi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers.CfdiCatalogs
{
    [Route("api/[controller]")]
    [ApiController]
    public class SettingsSeriesFoliosController : ControllerBase
    {
        private readonly IConfiguration _config;
        private readonly ISettingsSeriesFoliosService _settingsSeriesFoliosService;
        public SettingsSeriesFoliosController(IConfiguration config, ISettingsSeriesFoliosService settingsSeriesFoliosService)
        {
            _config = config;
            _settingsSeriesFoliosService = settingsSeriesFoliosService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = nameof(Domain.Enums.Roles.User))]
        public async Task<IActionResult> Create([FromBody] CreateSettingsSeriesFoliosViewModel model)
        {
            // [ApiController] usually rejects an invalid body with 400 before the action runs, so
            // this check matters when that automatic response is turned off; either path returns
            // BadRequest with the model-state errors.
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _settingsSeriesFoliosService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = nameof(Domain.Enums.Roles.User))]
        public async Task<IActionResult> Update([FromBody] SettingsSeriesFoliosModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _settingsSeriesFoliosService.UpdateSettingSeriesFolios(model);
            return Ok();
        }

        /// <summary>
        /// The route has no action segment: DELETE api/SettingsSeriesFolios/12 passes 12 as
        /// id_invoice_settings.
        /// </summary>
        [HttpDelete("{id_invoice_settings}")]
        [Authorize(Roles = nameof(Domain.Enums.Roles.User))]
        public async Task<IActionResult> Delete([FromRoute] int id_invoice_settings)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _settingsSeriesFoliosService.Delete(id_invoice_settings);
            return Ok();
        }

        /// <summary>
        /// Example: GET api/SettingsSeriesFolios/List/4?status=true sends (4, null, true) to the
        /// service.
        /// </summary>
        [HttpGet("[action]/{id_branch}")]
        public async Task<ActionResult<List<SettingsSeriesFoliosViewModel>>> List([FromRoute] int id_branch, [FromQuery] int? id_type_document = null, [FromQuery] bool? status = null)
        {
            var response = await _settingsSeriesFoliosService.ListSettingsSeriesFolios(id_branch, id_type_document, status);
            return response;
        }
    }
}

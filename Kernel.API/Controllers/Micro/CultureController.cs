/*
 * Provides create, update, list and delete for culture definitions under api/Culture, each a thin
 * pass-through to ICultureService. Only the mutating actions require the User role. They validate
 * the bound model, await the service and return an empty 200, while List returns the service's
 * collection directly.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.API.Utilities;
    using Kernel.Domain.DTO.Configuration.Micro.Cultures;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class CultureController : ControllerBase
    {
        #region Constructor
        private readonly ICultureService _cultureService;

        public CultureController(ICultureService cultureService)
        {
            _cultureService = cultureService;
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Create and Update accept the same CultureViewModel, so which operation happens depends
        /// on the service method called, not on the payload type.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CultureViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cultureService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] CultureViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cultureService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<CultureViewModel>>> List()
        {
            var response = await _cultureService.List();
            return response;
        }

        /// <summary>
        /// Routed as DELETE api/Culture/{id_mic_culture}; the int is bound from the route segment
        /// of the same name, and a failed bind returns 400 with the ModelState errors.
        /// </summary>
        [HttpDelete("{id_mic_culture}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_culture)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _cultureService.Delete(id_mic_culture);
            return Ok();
        }


        #endregion
    }
}

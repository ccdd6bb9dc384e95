/*
 * Handles morphology entries under api/Morphology by delegating to IMorphologyService. POST and
 * PUT bind a MorphologyViewModel from the JSON body, and DELETE binds an int from the path; these
 * three require the User role. GET List is the only action without a role attribute and returns
 * the service's list unchanged.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.Domain.DTO.Configuration.Micro.Morphologys;
    using Kernel.Domain.DTO.Configuration.ResultCapture;
    using Kernel.Domain.DTO.Configuration.WorkOrderExams;
    using Kernel.Domain.Interfaces;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.IdentityModel.Protocols;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class MorphologyController : ControllerBase
    {
        #region Constructor
        private readonly IMorphologyService _morphologyService;

        public MorphologyController(IMorphologyService morphologyService)
        {
            _morphologyService = morphologyService;
        }

        #endregion

        #region Public Methods

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] MorphologyViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _morphologyService.Create(model);
            return Ok();
        }

        /// <summary>
        /// Routed as PUT api/Morphology/Update because [action] expands to the method name, so
        /// renaming the method changes the URL that clients must call.
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] MorphologyViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _morphologyService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<MorphologyViewModel>>> List()
        {
            var response = await _morphologyService.List();
            return response;
        }

        /// <summary>
        /// For example, DELETE api/Morphology/4 calls Delete(4) on the service and, once that
        /// completes, returns 200 with no body.
        /// </summary>
        [HttpDelete("{id_morphology}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_morphology)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _morphologyService.Delete(id_morphology);
            return Ok();
        }

        #endregion
    }
}

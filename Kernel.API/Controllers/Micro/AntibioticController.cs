/*
 * Manages antibiotic entries through api/Antibiotic by passing each request straight to
 * IAntibioticService. Create, Update and Delete require the User role and answer with an empty 200
 * after the awaited service call. List returns the service's collection as the body.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.Domain.DTO.Configuration.Micro.Antibiotics;
    using Kernel.Domain.Interfaces;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.IdentityModel.Protocols;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class AntibioticController : ControllerBase
    {
        #region Constructor
        private readonly IAntibioticService _antibioticService;

        public AntibioticController(IAntibioticService antibioticService)
        {
            _antibioticService = antibioticService;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Routed as POST api/Antibiotic with no action segment, because this attribute adds
        /// nothing to the controller template.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] AntibioticViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibioticService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] AntibioticViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibioticService.Update(model);
            return Ok();
        }

        /// <summary>
        /// This action has no [Authorize] attribute of its own, unlike the write actions;
        /// ActionResult&lt;T&gt; wraps the returned list into a 200 body.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<AntibioticViewModel>>> List()
        {
            var response = await _antibioticService.List();
            return response;
        }

        /// <summary>
        /// id_antibiotic comes from the path, so DELETE api/Antibiotic/12 asks the service to
        /// delete id 12 and then returns an empty 200.
        /// </summary>
        [HttpDelete("{id_antibiotic}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_antibiotic)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _antibioticService.Delete(id_antibiotic);
            return Ok();
        }

        #endregion
    }
}

/*
 * Serves bacterium entries under api/Bacterium, with every action delegating to IBacteriumService.
 * The CRUD actions share one shape: a role check, model validation, an awaited service call, then
 * an empty 200 or a list body. DeleteBacteriumInCapture forwards a work-order exam id and a
 * bacterium id pair. ValidateBacterium forwards a ReleaseExam together with the caller's user id.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.API.Utilities;
    using Kernel.Domain.DTO.Configuration.Micro.Antibiotics;
    using Kernel.Domain.DTO.Configuration.Micro.Bacteriums;
    using Kernel.Domain.DTO.Configuration.ResultCapture;
    using Kernel.Domain.Interfaces;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class BacteriumController : ControllerBase
    {
        #region Constructor
        private readonly IBacteriumService _bacteriumService;

        public BacteriumController(IBacteriumService bacteriumService)
        {
            _bacteriumService = bacteriumService;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// POST api/Bacterium binds the JSON body into a BacteriumViewModel; only callers in the
        /// User role reach this method.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] BacteriumViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _bacteriumService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] BacteriumViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _bacteriumService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<BacteriumViewModel>>> List()
        {
            var response = await _bacteriumService.List();
            return response;
        }

        [HttpDelete("{id_mic_bacterium}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_bacterium)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _bacteriumService.Delete(id_mic_bacterium);
            return Ok();
        }

        /// <summary>
        /// Both ids are taken from the path in order, so .../DeleteBacteriumInCapture/40/7 passes
        /// exam 40 and bacterium 7. No role attribute applies here. The response is an empty 200
        /// rather than a list once the service finishes.
        /// </summary>
        [HttpGet("[action]/{id_work_order_exam}/{id_mic_bacterium}")]
        public async Task<ActionResult<List<BacteriumViewModel>>> DeleteBacteriumInCapture([FromRoute] int id_work_order_exam, [FromRoute] int id_mic_bacterium)
        {
            await _bacteriumService.DeleteBacteriumInCapture(id_work_order_exam, id_mic_bacterium);
            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> ValidateBacterium([FromBody] ReleaseExam releaseExam)
        {
            // The user id comes from ITokenUtility.ObtenerUsuario applied to the request's User
            // principal, and it is passed as the service's second argument alongside the
            // ReleaseExam body.
            var id_usuario = ITokenUtility.ObtenerUsuario(User);
            await _bacteriumService.ValidateBacterium(releaseExam, id_usuario);
            return Ok();
        }
        #endregion
    }
}

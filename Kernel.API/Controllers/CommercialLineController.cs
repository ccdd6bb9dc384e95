/*
 * Exposes commercial-line CRUD and branch listings in two sets. Role-protected actions serve users
 * in the User role, while the *API actions are gated by a shared token read from API:Token. Every
 * action delegates to ICommercialLineService; writes return an empty 200, and lists are returned
 * directly as the response body. The *API variants bind their own Api view models, and in each of
 * them the token comparison runs before the model-state check.
 */
using Kernel.Domain.DTO.Apis.CommercialLineApi;
using Kernel.Domain.DTO.Configuration.CommercialLine;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace Kernel.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class CommercialLineController : ControllerBase
    {
        private readonly ICommercialLineService _commercialLineService;
        /// <summary>
        /// Read only by the *API actions, which look up API:Token on every call.
        /// </summary>
        private readonly IConfiguration _config;

        public CommercialLineController(ICommercialLineService commercialLineService, IConfiguration config)
        {
            _commercialLineService = commercialLineService;
            _config = config;
        }


        /// <summary>
        /// Unlike BrandController's create, this route carries the action name: POST
        /// api/CommercialLine/Create.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commercialLineService.Create(model);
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
            await _commercialLineService.Update(model);
            return Ok();
        }

        /// <summary>
        /// A single route segment, e.g. DELETE api/CommercialLine/8; the token-based delete uses
        /// two segments, so the templates do not overlap.
        /// </summary>
        [HttpDelete("{id_commercial_line}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_commercial_line)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commercialLineService.Delete(id_commercial_line);
            return Ok();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<CommercialLineViewModel>>> List()
        {
            var list = await _commercialLineService.List();
            return list;
        }

        /// <summary>
        /// Takes no filter; the list returned by the service converts implicitly into a 200 result.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<CommercialLineBranchView>>> ListCommercialLineChildrenBranch()
        {
            var list = await _commercialLineService.ListCommercialLineChildrenBranch();
            return list;
        }

        /// <summary>
        /// Same shape as the listing above, but it returns CommercialBranchViewModel items from a
        /// separate service method.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<CommercialBranchViewModel>>> ListCommercialBranch()
        {
            var list = await _commercialLineService.ListCommercialBranch();
            return list;
        }

        /// <summary>
        /// No role attribute: access here rests on the query-string token equalling the configured
        /// API:Token under ordinary, case-sensitive string equality.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> CreateAPI([FromBody] CreateViewModelApi model, [FromQuery] string token)
        {
            var TokenAPI = _config["API:Token"];
            if (TokenAPI != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commercialLineService.CreateAPI(model);
            return Ok();
        }

        /// <summary>
        /// Same gate as CreateAPI, then the update model is checked and handed to the service's
        /// UpdateAPI.
        /// </summary>
        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateAPI([FromBody] UpdateViewModelApi model, [FromQuery] string token)
        {
            var TokenAPI = _config["API:Token"];
            if (TokenAPI != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commercialLineService.UpdateAPI(model);
            return Ok();
        }

        /// <summary>
        /// Worked example: DELETE api/CommercialLine/21/abc compares abc with API:Token and, on a
        /// match, deletes record 21 via DeleteAPI.
        /// </summary>
        [HttpDelete("{id_dalvetix_commercial_line}/{token}")]
        public async Task<IActionResult> DeleteAPI([FromRoute] int id_dalvetix_commercial_line, [FromRoute] string token)
        {
            var TokenAPI = _config["API:Token"];
            if (TokenAPI != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commercialLineService.DeleteAPI(id_dalvetix_commercial_line);
            return Ok();
        }

        /// <summary>
        /// Declares the same CommercialLineViewModel list type as List, but the data comes from the
        /// service's ListAPI; a wrong token converts Unauthorized into the ActionResult as a 401.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<CommercialLineViewModel>>> ListAPI([FromQuery] string token)
        {
            var TokenAPI = _config["API:Token"];
            if (TokenAPI != token)
            {
                return Unauthorized();
            }
            var list = await _commercialLineService.ListAPI();
            return list;
        }
    }
}

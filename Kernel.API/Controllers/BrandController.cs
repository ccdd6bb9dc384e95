/*
 * Exposes brand CRUD over HTTP in two parallel sets. The role-protected actions require an
 * authenticated user in the User role. The *API actions instead compare a caller-supplied token
 * with the configuration value under API:Token. Every action checks what it can, then hands all
 * work to IBrandService and returns either its list or an empty 200. Beyond the injected service
 * and configuration, the controller keeps no state.
 */
using Kernel.Domain.DTO.Apis.BrandApi;
using Kernel.Domain.DTO.Configuration.Brands;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace Kernel.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class BrandController : ControllerBase
    {
        private readonly IBrandService _brandService;
        /// <summary>
        /// Used only by the *API actions, which look up the API:Token key on each call; no copy of
        /// the token is kept in a field.
        /// </summary>
        private readonly IConfiguration _config;

        public BrandController(IBrandService brandService, IConfiguration config)
        {
            _brandService = brandService;
            _config = config;
        }

        /// <summary>
        /// The route has no action name, so this answers POST api/Brand, while Update and List add
        /// theirs, e.g. PUT api/Brand/Update.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] BrandView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _brandService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] BrandView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _brandService.Update(model);
            return Ok();
        }

        /// <summary>
        /// The List&lt;BrandView&gt; converts implicitly into ActionResult, giving a 200 with the
        /// list as the body.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<BrandView>>> List()
        {
            var list = await _brandService.List();
            return list;
        }

        /// <summary>
        /// DELETE api/Brand/5 reaches here; DeleteAPI's template has two segments (id, then token),
        /// so the two routes do not overlap.
        /// </summary>
        [HttpDelete("{id_brand}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_brand)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _brandService.Delete(id_brand);
            return Ok();
        }

        /// <summary>
        /// No role attribute here: the gate in this method is plain, case-sensitive string equality
        /// between the query token and API:Token, tested ahead of the ModelState check, so a
        /// mismatched token is answered with 401 by this code.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<IActionResult> CreateAPI([FromBody] BrandView model, [FromQuery] string token)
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
            await _brandService.CreateAPI(model);
            return Ok();
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateAPI([FromBody] BrandView model, [FromQuery] string token)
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
            await _brandService.UpdateAPI(model);
            return Ok();
        }

        /// <summary>
        /// The token travels as the second route segment: DELETE api/Brand/12/abc compares abc with
        /// API:Token and, on a match, deletes record 12 through DeleteAPI.
        /// </summary>
        [HttpDelete("{id_dalvetix_brand}/{token}")]
        public async Task<IActionResult> DeleteAPI([FromRoute] int id_dalvetix_brand, [FromRoute] string token)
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
            await _brandService.DeleteAPI(id_dalvetix_brand);
            return Ok();
        }

        /// <summary>
        /// Same token gate as the other *API actions; on a mismatch, Unauthorized converts into the
        /// ActionResult as a 401, otherwise the service list is returned with 200.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<BrandViewApi>>> ListAPI([FromQuery] string token)
        {
            var TokenAPI = _config["API:Token"];
            if (TokenAPI != token)
            {
                return Unauthorized();
            }
            var list = await _brandService.ListAPI();
            return list;
        }
    }
}

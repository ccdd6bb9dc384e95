/*
 * Manages branches over HTTP through IBranchService in two groups. Actions for the User role
 * create, update and delete branches from form posts, look up branches and import a CSV upload. A
 * second group of API actions authenticates by comparing a caller-supplied token with the
 * API:Token configuration value, and it uses separate Api view models and service methods. List
 * and ListLocalStorage carry no authorization check.
 */
using Kernel.Domain.DTO.Apis.BranchesApi;
using Kernel.Domain.DTO.Configuration.Branches;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BranchController : ControllerBase
    {
        private readonly IBranchService _branchService;
        /// <summary>
        /// Kept only so the API actions can read API:Token.
        /// </summary>
        private readonly IConfiguration _config;


        public BranchController(IBranchService branchService, IConfiguration config)
        {
            _branchService = branchService;
            _config = config;
        }

        /// <summary>
        /// [FromForm] binds from form fields rather than a JSON body, unlike most actions in the
        /// other controllers.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromForm] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _branchService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromForm] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _branchService.Update(model);
            return Ok();
        }
        
        /// <summary>
        /// The route is the bare id under the controller, e.g. DELETE api/Branch/9. DeleteAPI adds
        /// a second segment, so the two routes differ in segment count.
        /// </summary>
        [HttpDelete("{id_branch}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_branch)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _branchService.Delete(id_branch);

            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<BranchViewModel>>> List()
        {
            var branches = await _branchService.List();

            return branches;
        }

        /// <summary>
        /// Filters branches by a commercial line id taken from the path.
        /// </summary>
        [HttpGet("[action]/{id_commercial_line}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<BranchCommercialLineViewModel>>> ListBranchCommercialLine(int id_commercial_line)
        {
            var branches = await _branchService.ListBranchCommercialLine(id_commercial_line);

            return branches;
        }

        [HttpGet("[action]/{id_branch}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<BranchViewModel>> GetBranchById(int id_branch)
        {
            var branch = await _branchService.GetBranchById(id_branch);

            return branch;
        }

        /// <summary>
        /// Returns the service's int directly rather than an ActionResult, so on success the body
        /// is a bare number with status 200.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<int> GetBranchesImcomplete()
        {
            var branches = await _branchService.GetBranchesImcomplete();
            return branches;
        }

        /// <summary>
        /// The file parameter binds from the multipart form field named file. The model-state check
        /// covers only that binding, and then the whole file is handed to the service.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UploadBranchCsv(IFormFile file)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _branchService.UploadBranchCsv(file);
            return Ok();
        }

        /* APIS */

        /*CREAR*/
        [HttpPost("[action]")]
        public async Task<IActionResult> CreateAPI([FromForm] CreateViewModelApi model, [FromQuery] string token)
        {
            // The token comes from the query string and must equal the configured API:Token
            // exactly; a mismatch returns 401 before the service is reached.
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _branchService.CreateAPI(model);
            return Ok();
        }

        /*ACTUALIZAR*/
        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateAPI([FromForm] UpdateViewModelApi model, [FromQuery] string token)
        {
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _branchService.UpdateAPI(model);
            return Ok();
        }

        /*ELIMINAR*/
        [HttpDelete("{id_helen_branch}/{token}")]
        public async Task<IActionResult> DeleteAPI([FromRoute] int id_helen_branch, [FromRoute] string token)
        {
            // Unlike the other API actions, the token here is a path segment, e.g. DELETE
            // api/Branch/9/{token}. The id_helen_branch value is passed unchanged to DeleteAPI.
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _branchService.DeleteAPI(id_helen_branch);

            return Ok();
        }

        /*LISTAR*/
        [HttpGet("[action]")]
        public async Task<ActionResult<List<BranchViewModelApi>>> ListApi([FromQuery] string token)
        {
            // There is no ModelState check here because the token is the only input.
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            var branches = await _branchService.ListApi();
            return branches;
        }

        /// <summary>
        /// Returns the same BranchViewModelApi list type as ListApi, but without the token check or
        /// any Authorize attribute.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<BranchViewModelApi>>> ListLocalStorage()
        {
            var branches = await _branchService.ListLocalStorage();
            return branches;
        }
    }
}

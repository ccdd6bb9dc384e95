/*
 * Manages machine records through two groups of endpoints. The Create, Update, Delete, List and
 * UploadCsvMachine actions require role User. The *Api actions carry no [Authorize] and instead
 * gate on a query-string token compared with the configuration value API:Token. Every mutating
 * action checks model state, delegates to the machine service and responds with an empty 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Kernel.Domain.DTO.Apis.Machine;
using Kernel.Domain.DTO.Configuration.Machine;
using Kernel.Domain.Interfaces;

namespace Kernel.API.Controllers
{
    /// <summary>
    /// Create has no template, so it is POST api/Machine. Delete binds its id from the path, as
    /// DELETE api/Machine/{id_machine}.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class MachineController : ControllerBase
    {
        private readonly IMachineService _machineService;
        /// <summary>
        /// Read only to fetch API:Token for the three *Api actions.
        /// </summary>
        private readonly IConfiguration _config;

        public MachineController(IMachineService machineService,IConfiguration config)
        {
            _machineService = machineService;
            _config = config;
        }

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _machineService.Create(model);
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
            await _machineService.Update(model);
            return Ok();
        }

        /// <summary>
        /// A non-integer id_machine fails route binding, so the request never reaches the service.
        /// </summary>
        [HttpDelete("{id_machine}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_machine)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _machineService.Delete(id_machine);
            return Ok();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<MachineViewModel>>> List()
        {
            var machines = await _machineService.List();
            return machines;
        }

        /// <summary>
        /// [FromForm] binds the model from form fields, such as a multipart upload, rather than
        /// from a JSON body.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UploadCsvMachine([FromForm] UploadCsvModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState.IsValid);
            }
            await _machineService.UploadCsvMachine(model);
            return Ok();
        }


        [HttpPost("[action]")]
        public async Task<IActionResult> CreateApi([FromBody] MachineCreateViewApi model, [FromQuery] string token)
        {
            // The comparison is exact, case-sensitive string equality. A token of "ABC" against a
            // configured "abc" gets a 401, and the token check runs ahead of the model-state
            // check.
            string tokenEsperado = _config["API:Token"];

            // Validar el token
            if (tokenEsperado != token)
            {
                return Unauthorized(); // Token no válido
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _machineService.CreateAPI(model);
            return Ok();
        }
        /// <summary>
        /// Same token gate as CreateApi, applied to an update through the service's UpdateAPI.
        /// </summary>
        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateApi([FromBody] UpdateViewModelAPI model, [FromQuery] string token)
        {
            string tokenEsperado = _config["API:Token"];

            // Validar el token
            if (tokenEsperado != token)
            {
                return Unauthorized(); // Token no válido
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _machineService.UpdateAPI(model);
            return Ok();
        }
        /// <summary>
        /// Removal through the API uses PUT with a status model rather than an HTTP DELETE, and it
        /// goes behind the same token check.
        /// </summary>
        [HttpPut("[action]")]
        public async Task<IActionResult> DeleteApi([FromBody] UpdateStatusMachineView model, [FromQuery] string token)
        {
            string tokenEsperado = _config["API:Token"];

            // Validar el token
            if (tokenEsperado != token)
            {
                return Unauthorized(); // Token no válido
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _machineService.DeleteApi(model);
            return Ok();
        }
    }
}

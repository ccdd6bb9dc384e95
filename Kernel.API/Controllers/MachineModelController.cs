/*
 * Exposes machine model operations over HTTP in two groups that both delegate to
 * IMachineModelService. The first group is restricted to the User role. The *API endpoints instead
 * compare a caller-supplied token with the configured API:Token value. Each write action awaits
 * its service call and then returns an empty 200, so nothing is echoed back and service failures
 * surface as exceptions rather than as a result body.
 */
using Kernel.Domain.DTO.Apis.MachineModel;
using Kernel.Domain.DTO.Configuration.MachineModel;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MachineModelController : ControllerBase
    {

        private readonly IMachineModelService _machineModel;
        /// <summary>
        /// Read on each *API request to fetch the shared API:Token value; the User-role endpoints
        /// do not use it.
        /// </summary>
        private readonly IConfiguration _config;
        public MachineModelController(IMachineModelService machineModel, IConfiguration config)
        {
            _machineModel = machineModel;
            _config = config;
        }


        /// <summary>
        /// No route template, so this answers POST api/MachineModel, while CreateAPI below is
        /// reached at POST api/MachineModel/CreateAPI.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {

            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.Create(model);

            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.Update(model);
            return Ok();
        }

        /// <summary>
        /// One route segment after the controller, so DELETE api/MachineModel/7 reaches this action
        /// with id 7, while a two-segment path such as api/MachineModel/7/abc reaches DeleteAPI
        /// instead.
        /// </summary>
        [HttpDelete("{id_machine_model}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete(int id_machine_model)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.Delete(id_machine_model);
            return Ok();

        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<MachineModelTableViewModel>>> ListTable()
        {
            return await _machineModel.ListTable();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<MachineModelViewModel>>> List()
        {
            return await _machineModel.List();
        }

        /// <summary>
        /// The branch id comes from the path, so GET api/MachineModel/ListMachineModelByBranch/3
        /// passes 3 to GetMachineModelByBranchModel.
        /// </summary>
        [HttpGet("[action]/{id_branch}")]
        public async Task<ActionResult<List<GetMachineModelByCompanyModel>>> ListMachineModelByBranch([FromRoute] int id_branch)
        {
            return await _machineModel.GetMachineModelByBranchModel(id_branch);
        }


        //APIS

        [HttpPost("[action]")]
        public async Task<IActionResult> CreateAPI([FromBody] CreateViewModel model, [FromQuery] string token)
        {
            // Compared as plain strings, so the query token must match the configured value
            // exactly, including case; on mismatch the action returns 401 before any service call.
            string tokenAPI = _config["API:Token"];
            if (tokenAPI != token)
            {
                return Unauthorized();
            }
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Goes to CreateAPI on the service, a separate path from the User-role Create, though
            // both take the same CreateViewModel.
            await _machineModel.CreateAPI(model);

            return Ok();
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateAPI([FromBody] UpdateViewModel model, [FromQuery] string token)
        {
            string tokenAPI = _config["API:Token"];
            if (tokenAPI != token)
            {
                return Unauthorized();
            }
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.UpdateAPI(model);
            return Ok();

        }

        /// <summary>
        /// Takes an UpdateStatus body instead of UpdateViewModel and forwards it to UpdateStatusAPI
        /// after the token check.
        /// </summary>
        [HttpPut("[action]")]
        public async Task<IActionResult> UpdateStatusAPI([FromBody] UpdateStatus model, [FromQuery] string token)
        {
            string tokenAPI = _config["API:Token"];
            if (tokenAPI != token)
            {
                return Unauthorized();
            }
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.UpdateStatusAPI(model);
            return Ok();

        }

        /// <summary>
        /// Unlike the other *API actions, the token comes from the last path segment, not the query
        /// string: DELETE api/MachineModel/12/abc checks abc and deletes by id_helen_machine_model
        /// 12.
        /// </summary>
        [HttpDelete("{id_helen_machine_model}/{token}")]
        public async Task<IActionResult> DeleteAPI(int id_helen_machine_model, string token)
        {
            string tokenAPI = _config["API:Token"];
            if (tokenAPI != token)
            {
                return Unauthorized();
            }
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _machineModel.DeleteAPI(id_helen_machine_model);
            return Ok();

        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<MachineModelViewModelApi>>> ListApi([FromQuery] string token)
        {
            string tokenAPI = _config["API:Token"];
            if (tokenAPI != token)
            {
                return Unauthorized();
            }
            // A token mismatch returns 401 through the ActionResult wrapper; otherwise the service
            // list is returned with 200.
            return await _machineModel.ListApi();
        }


    }
}

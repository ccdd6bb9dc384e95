/*
 * Serves sample-handling endpoints under api/Sass. Each endpoint forwards its request body or
 * route value to the injected ISassService and returns the service result. Most actions return the
 * service's string or response model unwrapped, while ListProfileAndExamsSample and
 * CreateRefusedGlobal build explicit 400 or 200 responses. CreateRefusedGlobal is the only action
 * here that reads the caller's identity: it resolves a user id from the request's claims principal
 * through ITokenUtility before calling the service. No action in this class has an Authorize
 * attribute.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Sass;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SassController : ControllerBase
    {
        private readonly ISassService _sassService;

        public SassController(ISassService sassService)
        {
            _sassService = sassService;
        }

        [HttpPost("[action]")]
        public async Task<ResponseViewModel> GetDataFromNim([FromBody] DataModel model)
        {
            return await _sassService.GetDataFromNim(model);
        }

        [HttpPost("[action]")]
        public async Task<ResponseViewModel> GetDataNim([FromBody] DataModel model)
        {
            return await _sassService.GetDataNim(model);
        }

        [HttpPost("[action]")]
        public async Task<ResponsePatientSample> GetDataFromPatient([FromBody] DataModel model)
        {
            return await _sassService.GetDataFromPatient(model);
        }

        /// <summary>
        /// {id_work_order} comes from the route, and the service's list is wrapped in a 200
        /// response through Ok rather than converted implicitly.
        /// </summary>
        [HttpGet("[action]/{id_work_order}")]
        public async Task<ActionResult<List<ListExamAndProfile>>> ListProfileAndExamsSample([FromRoute] int id_work_order)
        {
            // This repeats the validation that [ApiController] performs automatically before the
            // action runs, unless that automatic 400 is turned off in configuration.
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var result = await _sassService.ListProfileAndExamsSample(id_work_order);

            return Ok(result);
        }

        [HttpPost("[action]")]
        public async Task<string> CheckSpecimenFlebotomia([FromBody] List<ListCheckSpecimen> model)
        {
            return await _sassService.CheckSpecimenFlebotomia(model);
        }

        [HttpPost("[action]")]
        public async Task<string> AcceptTracking([FromBody] List<ListAcceptRefused> model)
        {
            return await _sassService.AcceptTracking(model);
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> CreateRefusedGlobal([FromBody] List<CreateViewRefusedGlobal> model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The id resolved from the request's User principal is passed to the service alongside
            // the list rather than taken from the body.
            var user = ITokenUtility.ObtenerUsuario(User);

            await _sassService.CreateRefusedGlobal(model, user);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<string> RefusedSample([FromBody] List<ListAcceptRefused> model)
        {
            return await _sassService.AcceptTracking(model);
        }

        [HttpPost("[action]")]
        public async Task<ResponsePatientSample> PatientSendSample([FromBody] DataModel model)
        {
            return await _sassService.PatientSendSample(model);
        }

        [HttpPost("[action]")]
        public async Task<string> RefusedSample2([FromBody] List<ListAcceptRefused2> model)
        {

            // The whole list goes to the service in one call, and the service's string result
            // becomes the response body.
            return await _sassService.RefusedSample2(model);

        }

        [HttpPost("[action]")]
        public async Task<string> MicSample([FromBody] List<ListMicDetail> model)
        {

            return await _sassService.MicSample(model);

        }


    }
}

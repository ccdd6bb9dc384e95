/*
 * Drives samples under api/Sample. It starts a new sample, updates its CI, TM and exam data in
 * separate calls, cancels it, lists patients with CI, and returns detail, pending-send and
 * tracking lists. Routes that name a sample use its nim, while send and tracking details are
 * looked up by work order id. Each action forwards to the injected sample service, and the CI
 * download streams a PDF from Storage/Temp through a file utility shared across requests. No
 * action here carries a role requirement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Sample;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SampleController : ControllerBase
    {
        private readonly ISampleService _sampleService;
        /// <summary>
        /// Static, so one instance is shared by every request and controller instance.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();

        public SampleController(ISampleService sampleService)
        {
            this._sampleService = sampleService;
        }

        //! Nuevo examen
        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] SamplingNewViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // Unlike the update actions, this one returns the service's result in the 200 body.
            var result = await _sampleService.CreateInitSample(model);

            return Ok(result);
        }

        //! actualizar ci de nuevo examen
        [HttpPost("[action]")]
        public async Task<IActionResult> UpdateCiSample([FromBody] SampleQuestionViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // The CI and TM updates take the same question model and differ only in the service
            // method they call.
            await _sampleService.UpdateCiSample(model);

            return Ok();
        }
        //! actualizar tm de nuevo examen
         [HttpPost("[action]")]
        public async Task<IActionResult> UpdateTmSample([FromBody] SampleQuestionViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _sampleService.UpdateTmSample(model);

            return Ok();
        }

        //! actualizar examenes de nuevo examen
         [HttpPost("[action]")]
        public async Task<IActionResult> UpdateESample([FromBody] SampleEndViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // The exam update uses its own end model and returns an empty 200.
            await _sampleService.UpdateESample(model);

            return Ok();
        }

         //! Descargar CI de nuevo examen
        [HttpGet("[action]/{nim}")]
        public async Task<IActionResult> DownloadCi([FromRoute] string nim)
        {

            // The service returns a file name for this nim, which is combined under Storage/Temp
            // and also used as the download name.
            var result = await _sampleService.CreateOrDownloadCIPdf(nim);
            var path = System.IO.Path.Combine("Storage", "Temp", result);

            return fileUtility.DownloadFile(result, path, "application/pdf");

        }

        //! cancelar examen
        [HttpGet("[action]/{nim}")]
        public async Task<IActionResult> CancelSample([FromRoute] string nim)
        {


            // Cancellation runs on a GET to api/Sample/CancelSample/{nim}, with no ModelState
            // check first.
            await _sampleService.CancelSample(nim);

            return Ok();

        }

         //! listar paciente CI
        //* GET:api/Sample/ListPatientCISample/
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListConsentInformedSample>>> ListPatientCISample([FromQuery] string date_ini = null, [FromQuery] string date_end = null, [FromQuery] string nim = null)
        {
            // The query order is date_ini, date_end, nim, but the service takes nim first, and all
            // three are null when omitted, e.g. ?nim=x calls ListPatientCISample("x", null, null).
            var result = await _sampleService.ListPatientCISample(nim,date_ini, date_end);
            return result;
        }
        //! SampleUpdateData
        [HttpPost("[action]")]
        public async Task<IActionResult> SampleUpdateData([FromBody] SampleUpdateData model)
        {

            // Rejects an invalid body before the service updates anything.
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _sampleService.SampleUpdateData(model);
            return Ok();
        }

        //! Obtener Sample in progress detail
        //* GET: api/Sample/DetailSample/
        [HttpGet("[action]/{nim}")]
        public async Task<ActionResult<List<ListPendingSample>>> DetailSample([FromRoute] string nim)
        {
            // The nim comes from the route, and whatever the service returns is sent with 200.
            var result = await _sampleService.DetailSample(nim);
            return Ok(result);
        }

        //! Obtener Sample in Pending send detail 1
        //* GET: api/Sample/DetailSendSample1/
        [HttpGet("[action]/{id_work_order}")]
        public async Task<ActionResult<List<ListPendingSend>>> DetailSendSample1([FromRoute] int id_work_order)
        {
            // Both send-detail actions take the work order id from the route and return the same
            // item type, differing only in the service method.
            var result = await _sampleService.DetailSendSample1(id_work_order);
            return Ok(result);
        }

        //! Obtener Sample in Pending send detail 2
        //* GET: api/Sample/DetailSendSample2/
        [HttpGet("[action]/{id_work_order}")]
        public async Task<ActionResult<List<ListPendingSend>>> DetailSendSample2([FromRoute] int id_work_order)
        {
            var result = await _sampleService.DetailSendSample2(id_work_order);
            return Ok(result);
        }

        //! Obtener listado del trackin de las muestras
        //* GET: api/Sample/DetailtrackingReception/
        [HttpGet("[action]/{id_work_order}")]
        public async Task<ActionResult<List<ListTrackinReception>>> DetailtrackingReception([FromRoute] int id_work_order)
        {
            // Tracking lists are keyed by work order id rather than by nim.
            var result = await _sampleService.DetailtrackingReception(id_work_order);
            return Ok(result);
        }

    }


}

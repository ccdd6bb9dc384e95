/*
 * Manages the exams sent to external laboratories and their receptions under
 * api/ExternalLaboratoryTests, with each action requiring the User role and calling
 * IExternalLaboratoryTestsService. Create and update take a JSON array in the body, so one request
 * can carry several tests. Deletion is split in two. DeleteTest removes a test, and
 * DeleteTestReception removes a single reception entry of a test; each is addressed by its own id
 * in the route.
 */
using Kernel.Domain.DTO.Configuration.ExternalLaboratoryTests;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExternalLaboratoryTestsController : ControllerBase
    {
        private readonly IExternalLaboratoryTestsService _externalLaboratoryTestsService;

        public ExternalLaboratoryTestsController(IExternalLaboratoryTestsService externalLaboratoryTestsService)
        {
            _externalLaboratoryTestsService = externalLaboratoryTestsService;
        }

        /// <summary>
        /// Crea un examen de un laboratorio externo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateExternalTest([FromBody] List<CreateViewModel> model)
        {
            // Model validation covers every element of the array, so one invalid item rejects the
            // whole request with a 400 before the service is called.
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _externalLaboratoryTestsService.CreateExternalLaboratoryTest(model);
            return Ok();
        }

        /// <summary>
        /// Actualiza los datos de un examen externo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateExternalTest([FromBody] List<UpdateExternalLaboratoryTests> model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // The whole list goes to the service in one call, and the service decides how the
            // items are saved.
            await _externalLaboratoryTestsService.UpdateExternalLaboratoryTest(model);
            return Ok();
        }


        /// <summary>
        /// Elimina un examen de un laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory_test"></param>
        /// <returns></returns>
        [HttpDelete("[action]/{id_external_laboratory_test}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteTest([FromRoute] int id_external_laboratory_test)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // The route id names a laboratory test, not a laboratory, for example DELETE
            // api/ExternalLaboratoryTests/DeleteTest/8.
            await _externalLaboratoryTestsService.Delete(id_external_laboratory_test);
            return Ok();
        }


        /// <summary>
        /// Eliminar Un recptor de un examen de un laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory_test_reception"></param>
        /// <returns></returns>
        [HttpDelete("[action]/{id_external_laboratory_test_reception}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> DeleteTestReception([FromRoute] int id_external_laboratory_test_reception)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // For example, DELETE api/ExternalLaboratoryTests/DeleteTestReception/15 passes 15 to
            // DeleteReceptions, so the id targets a reception record rather than a test.
            await _externalLaboratoryTestsService.DeleteReceptions(id_external_laboratory_test_reception);
            return Ok();
        }

        /// <summary>
        /// Listar los examenes de cada laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory"></param>
        /// <returns></returns>
        [HttpGet("[action]/{id_external_laboratory}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListExternalLaboratoryTest>>> List([FromRoute] int id_external_laboratory)
        {
            // id_external_laboratory limits the list to one laboratory's tests, and the result
            // becomes the 200 body.
            var data = await _externalLaboratoryTestsService.ListExternalLaboratoryTests(id_external_laboratory);            
            return data;
        }
    }
}

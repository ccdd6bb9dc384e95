/*
 * Handles external laboratories under api/ExternalLaboratories: creating, editing, deleting and
 * listing them, fetching one laboratory and listing its exams. Each action needs the User role and
 * hands its input to IExternalLaboratoriesService, doing nothing beyond body validation and
 * wrapping the result. Delete is the only action whose route has no action segment, so it is
 * reached as DELETE api/ExternalLaboratories/{id}.
 */
using Kernel.Domain.DTO.Configuration.ExternalLaboratories;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExternalLaboratoriesController : ControllerBase
    {
        private readonly IExternalLaboratoriesService _externalLaboratoriesService;

        public ExternalLaboratoriesController(IExternalLaboratoriesService externalLaboratoriesService)
        {
            _externalLaboratoriesService = externalLaboratoriesService;
        }

        /// <summary>
        /// Sistema crear laboratorios externos
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // Only an empty 200 comes back, so the caller receives no identifier for the new
            // laboratory from this action.
            await _externalLaboratoriesService.Create(model);
            return Ok();
        }

        /// <summary>
        /// Sistema Editar Laboratorio externo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _externalLaboratoriesService.Update(model);
            return Ok();
        }

        /// <summary>
        /// Sistema eliminar Laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory"></param>
        /// <returns></returns>
        [HttpDelete("{id_external_laboratory}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_external_laboratory)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // The id comes straight from the route, as in DELETE api/ExternalLaboratories/6, and
            // is passed to the service unchanged.
            await _externalLaboratoriesService.Delete(id_external_laboratory);
            return Ok();
        }

        /// <summary>
        /// Obtener lista de laboratorios externos
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ExternalLaboratoriesViewModel>>> List()
        {
            var data = await _externalLaboratoriesService.List();
            // The list converts implicitly into the 200 response body.
            return data;
        }

        /// <summary>
        /// Trae la informacion del laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory"></param>
        /// <returns></returns>
        [HttpGet("[action]/{id_external_laboratory}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ExternalLaboratoriesViewModel>> ExternalLaboratoryById([FromRoute] int id_external_laboratory)
        {
            // For example, GET api/ExternalLaboratories/ExternalLaboratoryById/3 asks the service
            // for laboratory 3 and wraps what it returns in Ok.
            var data = await _externalLaboratoriesService.GetInformationLaboratory(id_external_laboratory);
            return Ok(data);
        }

        /// <summary>
        /// Trae la lista de examenes de un laboratorio externo
        /// </summary>
        /// <param name="id_external_laboratory"></param>
        /// <returns></returns>
        [HttpGet("[action]/{id_external_laboratory}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListExamsModel>>> GetTestExternalLaboratory([FromRoute] int id_external_laboratory)
        {
            // Returns, as ListExamsModel entries, the exams the service associates with the
            // laboratory named in the route.
            var data = await _externalLaboratoriesService.GetTestExternalLaboratory(id_external_laboratory);
            return Ok(data);
        }
    }
}

/*
 * Exposes exam indications over HTTP under api/ExamIndication, with each action's name as the last
 * route segment, for example POST api/ExamIndication/Create or DELETE api/ExamIndication/Delete/7.
 * Every action requires the User role and forwards its bound input to the injected
 * IExamIndicationService, which does all the work. The controller only validates the body, awaits
 * the call and shapes the response. Write actions answer 200 with an empty body, while read
 * actions return what the service gives back.
 */
using Kernel.Domain.DTO.Configuration.ExamIndications;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExamIndicationController : ControllerBase
    {
        /// <summary>
        /// Supplied by dependency injection and used by every action; the controller holds no other
        /// state.
        /// </summary>
        private readonly IExamIndicationService _examIndicationService;
        public ExamIndicationController(IExamIndicationService examIndicationService)
        {
            _examIndicationService = examIndicationService;
        }

        /// <summary>
        /// Crea una indicacion nueva
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            // A body that failed binding or validation is rejected with a 400 listing the errors,
            // so the service only receives a model that passed its validation rules.
            if (!ModelState.IsValid) return BadRequest(ModelState);            
            await _examIndicationService.Create(model);
            return Ok();
        }

        /// <summary>
        /// Actualiza una indicacion
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examIndicationService.Update(model);
            return Ok();
        }

        /// <summary>
        /// Devuelve la lista de indicaciones
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ExamIndicationViewModel>>> List()
        {
            var data = await _examIndicationService.ListExamIndications();
            // The list converts implicitly to ActionResult and is serialized as the 200 response
            // body.
            return data;            
        }

        /// <summary>
        /// Delete de indicacion id
        /// </summary>
        /// <param name="id_exam_indication"></param>
        /// <returns></returns>
        [HttpDelete("[action]/{id_exam_indication}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_exam_indication)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examIndicationService.Delete(id_exam_indication);
            return Ok();
        }

        /// <summary>
        /// Buscar indicaciones
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<SearchIndicationsViewModel>>> SearchIndications([FromQuery] string query)
        {
            // The search text goes to the service as received, with no trimming or length check in
            // this action.
            var data = await _examIndicationService.ListIndications(query);
            return data;                        
        }

        /// <summary>
        /// Buscar indicacion por ID
        /// </summary>
        /// <param name="id_exam_indication"></param>
        /// <returns></returns>
        [HttpGet("[action]/{id_exam_indication}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<FindById>> FindIndicationId([FromRoute] int id_exam_indication)
        {
            var result = await _examIndicationService.FindIndication(id_exam_indication);
            // If the service returns null, ASP.NET Core's default output formatters answer 204 No
            // Content rather than 404.
            return result;
        }

        /// <summary>
        /// Actualizacion masiva de indicaciones
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> MassiveUpdate(IFormFile file)
        {
            // Under [ApiController], the IFormFile parameter binds from a multipart/form-data
            // request, matched to a form field named file. The controller passes it on without
            // inspecting its content.
            await _examIndicationService.MassiveUpdate(file);
            return Ok();
        }               
    }
}

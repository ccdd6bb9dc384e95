/*
 * Manages exam methods under api/ExamMethods, relaying each request to IExamMethodService. List,
 * Create, Update and Delete carry no action segment, so they share the bare route and are told
 * apart by HTTP verb: GET api/ExamMethods lists methods, while DELETE api/ExamMethods/4 removes
 * method 4. Most actions require the Admin role, but the two machine-mapping actions accept the
 * User role. Create and the machine actions return the service result in the 200 body.
 */
using Kernel.Domain.DTO.Configuration.ExamMethods;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExamMethodsController : ControllerBase
    {

        private readonly IExamMethodService _examMethodService;
        public ExamMethodsController(IExamMethodService examMethodService)
        {
            _examMethodService = examMethodService;
        }

        [HttpGet]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<ExamMethodViewModel>>> List()
        {
            var data = await _examMethodService.List();
            return data;
        }

        [HttpPost]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);            
            // The service's result from creation is sent back in the body, unlike Update and
            // Delete, which answer with an empty 200.
            var result = await _examMethodService.Create(model);
            return Ok(result);
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<AppCodeMethodView>> AddExamMethodMachine([FromBody] AppCodeMethodView model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);            
            // Both machine actions take and return AppCodeMethodView, so the client receives the
            // record exactly as the service hands it back.
            var result = await _examMethodService.AddExamMethodMachine(model);
            return Ok(result);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<AppCodeMethodView>> UpdateExamMethodMachine([FromBody] AppCodeMethodView model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            var result = await _examMethodService.UpdateExamMethodMachine(model);
            return Ok(result);
        }

        [HttpPut]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examMethodService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_exam_method}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_exam_method)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examMethodService.Delete(id_exam_method);
            return Ok();
        }

        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<ExamMethodViewModel>>> MethodsFromExam([FromRoute] int id_exam)
        {
            // Filters by exam, for example GET api/ExamMethods/MethodsFromExam/12 returns the
            // methods the service links to exam 12.
            var data = await _examMethodService.MethodsFromExam(id_exam);
            return data;
        }


        [HttpGet("[action]/{id_exam_method}")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<ExamMethodViewModel>>> ChangeDefaultMethod([FromRoute] int id_exam_method)
        {
            // The switch of the default method happens entirely in the service; this action
            // answers with an empty 200.
            await _examMethodService.ChangeDefaultMethod(id_exam_method);
            return Ok();
        }
    }
}

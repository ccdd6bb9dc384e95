/*
 * Maintains the production costs of exams under api/ExamProductionCost, with every action
 * requiring the User role and delegating to IExamProductionCostService. Delete uses the bare route
 * with the id, as in DELETE api/ExamProductionCost/9, while the other actions add their action
 * name.
 */
using Kernel.Domain.DTO.Configuration.ExamProductionCost;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExamProductionCostController : ControllerBase
    {
        private readonly IExamProductionCostService _examProductionCostService;
        public ExamProductionCostController(IExamProductionCostService examProductionCostService)
        {
            _examProductionCostService = examProductionCostService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examProductionCostService.Create(model);
            return Ok();
        }

        [HttpDelete("{id_exam_production_cost}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_exam_production_cost)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            // Unlike Create, the deletion's result is returned in the 200 body, so a client can
            // read the outcome the service reports.
            var result = await _examProductionCostService.Delete(id_exam_production_cost);
            return Ok(result);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            var data = await _examProductionCostService.Update(model);
            // The service's update result is echoed in the response body.
            return Ok(data);
        }

        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ExamProductionCostViewModel>>> List(int id_exam)
        {
            // id_exam binds from the route template even without [FromRoute], so GET
            // api/ExamProductionCost/List/5 lists the costs of exam 5.
            var data = await _examProductionCostService.List(id_exam);
            return data;
        }
    }
}

/*
 * Creates, updates and lists exam prices and costs for a rate under api/ExamPriceCost, passing
 * requests to IExamPriceCostService with the User role required. One POST handles both insert and
 * update, and the service decides which applies.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.ExamPriceCost;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExamPriceCostController : ControllerBase
    {
        private readonly IExamPriceCostService _examPriceCostService;
        public ExamPriceCostController(IExamPriceCostService examPriceCostService)
        {
            _examPriceCostService = examPriceCostService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CreateOrUpdate([FromBody] CreateUpdateExamPriceCostViewModel model)
        {
            if (!ModelState.IsValid) return BadRequest(ModelState);
            await _examPriceCostService.CreateUpdate(model);
            return Ok();
        }

        [HttpGet("[action]/{id_rate}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<PageResult<ExamPriceCostViewModel>>> List([FromRoute] int id_rate, [FromQuery] IPaginationUtility pagination, [FromQuery] string? search = null, [FromQuery] int? id_section = null)
        {
            // The rate comes from the route and the filters from the query. For example, GET
            // api/ExamPriceCost/List/3?id_section=2 passes rate 3, a null search and section 2.
            // The resulting page is returned inside a 200.
            var data = await _examPriceCostService.List(pagination, id_rate, search, id_section);
            return Ok(data);
        }
    }
}

/*
 * Maintains exam entries keyed by a branch, a destination branch and an exam, through
 * IExamBranchesMaquilaService, for callers in the "User" role. SetCurrentExamsMaquila hands its
 * body to the service's CreateOrUpdate. Delete removes one entry named by all three route values,
 * and List returns the entries for one branch. An invalid ModelState gives 400 before any service
 * call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.ExamBranchesMaquila;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers{
    
    [Route("api/[controller]")]
    [ApiController]
    public class ExamBranchesMaquilaController : ControllerBase
    {
        private readonly IExamBranchesMaquilaService _examBranchesMaquilaService;

        public ExamBranchesMaquilaController(IExamBranchesMaquilaService examBranchesMaquilaService)
        {
            _examBranchesMaquilaService = examBranchesMaquilaService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> SetCurrentExamsMaquila([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }            
            
            // The service decides whether the body creates or updates entries; the controller
            // returns an empty 200 either way.
            await _examBranchesMaquilaService.CreateOrUpdate(model);
            return Ok();
        }

        /// <summary>
        /// All three keys come from the path, e.g. DELETE api/ExamBranchesMaquila/1/2/30 passes
        /// branch 1, destination 2 and exam 30.
        /// </summary>
        [HttpDelete("{id_branch}/{id_branch_destination}/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_branch, [FromRoute] int id_branch_destination, [FromRoute] int id_exam)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _examBranchesMaquilaService.Delete(id_branch, id_branch_destination, id_exam);

            return Ok();
        }

        [HttpGet("[action]/{id_branch}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListExamsBranches>>> List([FromRoute] int id_branch)
        {
            // The branch id from the path, e.g. GET api/ExamBranchesMaquila/List/1, goes to
            // ListExamsBranch, whose list is returned as the 200 body.
            var result = await _examBranchesMaquilaService.ListExamsBranch(id_branch);
            return result;
        }
    }
}

/*
 * Manages departaments through IDepartamentService. Create, Update and Delete need the "User" role
 * and reject an invalid ModelState with 400 before calling the service. List has no role attribute
 * and returns the service's list directly. Create's route has no action segment, so it answers
 * POST api/Departaments, while Update answers PUT api/Departaments/Update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.Departaments;
using Kernel.Domain.DTO.PreventiveMedicine.Programs;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class DepartamentsController : ControllerBase
    {

        private readonly IDepartamentService _departamentService;

        public DepartamentsController(IDepartamentService departamentService)
        {
            _departamentService = departamentService;
        }

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] DepartamentViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Create and Update take the same DepartamentViewModel shape, and both return an empty
            // 200 once the service call completes.
            await _departamentService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] DepartamentViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _departamentService.Update(model);
            return Ok();
        }


        [HttpGet("[action]")]
        public async Task<ActionResult<List<DepartamentViewModel>>> List()
        {
            var departaments = await _departamentService.List();
            return departaments;
        }        


        /// <summary>
        /// DELETE api/Departaments/7 passes 7 as the id; a segment that is not an integer fails
        /// binding and leaves ModelState invalid.
        /// </summary>
        [HttpDelete("{id_departament}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_departament)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _departamentService.Delete(id_departament);

            return Ok();
        }

    }
}

/*
 * Forwards material create, update, list and delete requests to IMaterialService, returning an
 * empty 200 for writes and the service's list for reads.
 */
using Kernel.Domain.DTO.Configuration.Materials;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MaterialsController : ControllerBase
    {
        private readonly IMaterialService _materialService;

        public MaterialsController(IMaterialService materialService)
        {
            _materialService = materialService;
        }

        /// <summary>
        /// Answers POST api/Materials with no action segment; creation takes
        /// CreateMaterialViewModel while updates take the full MaterialViewModel, the same type
        /// List returns.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateMaterialViewModel model)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _materialService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        public async Task<IActionResult> Update([FromBody] MaterialViewModel model)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _materialService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<MaterialViewModel>>> List()
        {
            return await _materialService.List();
        }

        /// <summary>
        /// DELETE api/Materials/5 binds 5 to id_material from the path; a segment that is not an
        /// integer fails binding and marks ModelState invalid.
        /// </summary>
        [HttpDelete("{id_material}")]
        public async Task<IActionResult> Delete(int id_material)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Returns an empty 200 once the service call completes; no deleted record or count is
            // sent back.
            await _materialService.Delete(id_material);
            return Ok();
        }

    }
}

/*
 * Handles return reasons under api/ReturnReason by relaying each call to the injected
 * return-reason service. Create, update and delete check the body or route value, await the
 * service and answer with an empty 200, and the list forwards four boolean flags to the service.
 * No action here carries a role requirement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.ReturnReasons;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ReturnReasonController : ControllerBase
    {
        private readonly IReturnReasonService _returnService;

        public ReturnReasonController(IReturnReasonService returnService)
        {
            this._returnService = returnService;
        }

        //! Create ReturnReason
        //* POST: api/ReturnReason
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            // Rejects an invalid body with 400 before the service runs.
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _returnService.Create(model);

            return Ok();
        }

         //! Update ReturnReason
        //* PUT: api/ReturnReason/Update
        [HttpPut("[action]")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _returnService.Update(model);

            return Ok();
        }


         //! List ReturnReason
        //* GET: api/returnReason/List
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ReturnReasonViewModel>>> List([FromQuery] bool is_sample = false, [FromQuery] bool is_work_order = false, [FromQuery] bool is_tracking = false, [FromQuery] bool is_send = false)
        {
            // Each flag defaults to false when missing from the query and is passed in declared
            // order, e.g. ?is_sample=true calls List(true, false, false, false).
            var result = await _returnService.List(is_sample, is_work_order, is_tracking, is_send);
            return result;
        }

        //! Delete ReturnReason
        //* DELETE: api/ReturnReason/{id_return_service}
        [HttpDelete("{id_return_service}")]
        public async Task<IActionResult> Delete([FromRoute] int id_return_service)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // The id comes from the last URL segment, e.g. DELETE api/ReturnReason/3 passes 3.
            await _returnService.Delete(id_return_service);

            return Ok();
        }

    }
}

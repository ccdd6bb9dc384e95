/*
 * Lists and creates methods through IMethodService, with both endpoints restricted to the User
 * role.
 */
using Kernel.Domain.DTO.Configuration.Methods;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MethodController : ControllerBase
    {

        private readonly IMethodService _methodService;

        public MethodController(IMethodService methodService)
        {
            _methodService = methodService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<MethodViewModel>>> List()
        {
            // Returns the service list directly; the ActionResult wrapper turns it into a 200.
            return await _methodService.List();
        }

        /// <summary>
        /// The parameter has no source attribute, but [ApiController] binds a complex type from the
        /// body; an empty 200 follows the awaited create.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> Create(MethodViewModel model)
        {

            //Creara un nuevo metodo
            await _methodService.Create(model);

            return Ok();
        }

    }
}

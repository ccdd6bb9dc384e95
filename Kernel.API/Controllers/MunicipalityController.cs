/*
 * Returns the municipalities of one state to User-role callers by passing the state id from the
 * path to IMunicipalityService.
 */
using Kernel.Domain.DTO.Configuration.Municipality;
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
    public class MunicipalityController : ControllerBase
    {
        private readonly IMunicipalityService _municipalityService;

        public MunicipalityController(IMunicipalityService municipalityService)
        {
            _municipalityService = municipalityService;
        }

        /// <summary>
        /// GET api/Municipality/List/9 passes 9 as id_state; the list from the service is returned
        /// with 200.
        /// </summary>
        [HttpGet("[action]/{id_state}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<MunicipalityViewModel>>> List([FromRoute] int id_state)
        {
            return await _municipalityService.List(id_state);
        }
    }
}

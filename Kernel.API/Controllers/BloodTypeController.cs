/*
 * Publishes the list of blood types from IBloodTypeService at GET api/BloodType/List. It has no
 * role requirement and returns the service's list as the 200 body.
 */
using Kernel.Domain.DTO.Configuration.BloodType;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BloodTypeController : ControllerBase
    {
        private readonly IBloodTypeService _bloodService;

        public BloodTypeController(IBloodTypeService bloodService)
        {
            _bloodService = bloodService;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListBloodTypeViewModel>>> List()
        {
            var bloodTypes =  await _bloodService.List();
            return bloodTypes;
        }
    }
}

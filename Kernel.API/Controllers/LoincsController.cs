/*
 * Exposes two GET endpoints under api/Loincs for role User. One forwards a query string to the
 * loinc service's Search. The other returns the service's CodigoBarras string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Kernel.Domain.DTO.Configuration.Loincs;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LoincsController : ControllerBase
    {
        private readonly ILoincService _loincService;

        public LoincsController(ILoincService loincService) {
            _loincService = loincService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<LoincViewModel>>> Search([FromQuery] string query)
        {
            var list = await _loincService.Search(query);
            return list;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public ActionResult<string> CodigoBarras()
        {
            // CodigoBarras is called synchronously, so this action has no await and returns the
            // string wrapped in Ok.
            return Ok(_loincService.CodigoBarras());
        }
    }
}

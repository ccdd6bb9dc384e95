/*
 * Serves a filtered, paged log listing at GET api/Logs/List to callers in role User. Both the
 * paginator and the filter are bound from query-string keys that match their properties, and the
 * log service's result is returned unchanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Kernel.Domain.DTO.Security.Logs;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LogsController : ControllerBase
    {
        private readonly ILogService _logService;

        public LogsController(ILogService logService)
        {
            _logService = logService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<LogViewModel>>> List([FromQuery] IPaginationUtility paginator, [FromQuery] LogFilter logFilter)
        {
            var logs = await _logService.List(paginator, logFilter);
            return Ok(logs);
        }
    }
}

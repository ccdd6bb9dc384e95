/*
 * Exposes profit percentage settings under api/ProfitPercentage and delegates to
 * IProfitPercentageService; both actions need the User role and are routed by action name.
 */
using Kernel.Domain.DTO.Configuration.ProfitPercentage;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class ProfitPercentageController : ControllerBase
{
    private readonly IProfitPercentageService _profitPercentageService;

    public ProfitPercentageController(IProfitPercentageService profitPercentageService)
    {
        _profitPercentageService = profitPercentageService;
    }

    /// <summary>
    /// An invalid body gets 400 before the service runs; otherwise the service's Create result is
    /// returned inside a 200.
    /// </summary>
    [HttpPost("[action]")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Create([FromBody] CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var result = await _profitPercentageService
            .Create(model);

        return Ok(result);
    }

    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<ProfitPercentageViewModel>> List()
    {
        var result = await _profitPercentageService
            .List();
        return result;
    }
}

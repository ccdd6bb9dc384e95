/*
 * Serves per-test profit percentages under api/ProfitTestPercentage by forwarding each request to
 * IProfitTestPercentageService. No action here carries a role attribute. The two detail lists bind
 * the same search model from the query string and differ only in which service query they run.
 */
using Kernel.Domain.DTO.Configuration.ProfitTestPercentage;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace Kernel.API.Controllers;
[Route("api/[controller]")]
[ApiController]
public class ProfitTestPercentageController : ControllerBase
{
    private readonly IProfitTestPercentageService _profitTestPercentageService;

    public ProfitTestPercentageController(IProfitTestPercentageService profitTestPercentageService)
    {
        _profitTestPercentageService = profitTestPercentageService;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<ProfitTestPercentageViewModel>>> List()
    {
        var result = await _profitTestPercentageService
            .List();

        return result;
    }

    /// <summary>
    /// Returns an empty 200 after the service call, so the client gets no body back from a
    /// successful create.
    /// </summary>
    [HttpPost("[action]")]
    public async Task<IActionResult> Create([FromBody] CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _profitTestPercentageService
            .Create(model);
        return Ok();
    }
    
    /// <summary>
    /// FromQuery fills the search model's properties from matching query-string keys; the service
    /// method called here is spelled ListsDetailPercentageTest.
    /// </summary>
    [HttpGet("[action]")]
    public async Task<ActionResult<List<ListDetailPercentageTest>>> ListDetailPercentageTest([FromQuery]ListDetailPercentageTestSearchViewModel model)
    {
        var result = await _profitTestPercentageService
            .ListsDetailPercentageTest(model);

        return result;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<ListDetailPercentageAgreementsViewModel>>> ListDetailPercentageAgreement([FromQuery]ListDetailPercentageTestSearchViewModel model)
    {
        var result = await _profitTestPercentageService
            .ListDetailPercentageAgreements(model);

        return result;
    }
}

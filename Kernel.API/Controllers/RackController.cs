/*
 * Manages racks under api/Rack by forwarding each request to IRackService: create, update, list,
 * delete, look up by id or code, and finish a rack. No action here carries a role attribute.
 * Create and Update take the same RackViewModel. Every action except List rejects an invalid
 * ModelState with 400 before calling the service.
 */
using Kernel.Domain.DTO.Configuration.Racks;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class RackController : ControllerBase
{
    private readonly IRackService _rackService;
    public RackController(IRackService rackService)
    {
        _rackService = rackService;
    }

    [HttpPost()]
    public async Task<IActionResult> Create([FromBody]RackViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _rackService
            .Create(model);
        return Ok();
    }

    [HttpPut("[action]")]
    public async Task<IActionResult> Update([FromBody]RackViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _rackService
            .Update(model);
        return Ok();
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<RackViewModel>>> List()
    {
        var result = await _rackService
            .List();
        return result;
    }

    [HttpDelete("{id_rack}")]
    public async Task<IActionResult> Delete([FromRoute]int id_rack)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _rackService
            .Delete(id_rack);

        return Ok();
    }

    /// <summary>
    /// Wraps whatever the service returns in Ok; if that value is null, ASP.NET Core's default
    /// output formatters answer 204 No Content instead of 200.
    /// </summary>
    [HttpGet("[action]/{id_rack}")]
    public async Task<IActionResult> GetRackFromId([FromRoute]int id_rack)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var data = await _rackService.GetRackFromId(id_rack);

        return Ok(data);
    }

    /// <summary>
    /// The code arrives as a raw path string and is passed to GetRackFromCode unchanged.
    /// </summary>
    [HttpGet("[action]/{code}")]
    public async Task<IActionResult> GetRackFromCode([FromRoute]string code)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var data = await _rackService.GetRackFromCode(code);

        return Ok(data);
    }

    /// <summary>
    /// Bound to GET; the route value is the previous rack's id, which is passed to FinishRack, and
    /// a successful call gets an empty 200.
    /// </summary>
    [HttpGet("[action]/{id_previous_rack}")]
    public async Task<IActionResult> FinishRack([FromRoute]int id_previous_rack)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _rackService
            .FinishRack(id_previous_rack);

        return Ok();
    }
}

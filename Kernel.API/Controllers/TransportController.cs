/*
 * Exposes transport records over HTTP at api/Transport: GET lists them, POST creates, PUT updates
 * and DELETE removes by id, and each action is limited to callers in the User role. Every action
 * hands its work to the injected ITransportService and returns 200. The write actions stop with
 * 400 and the model-state errors when binding or validation of the input fails.
 */
using Kernel.Domain.DTO.Configuration.Transports;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class TransportController : ControllerBase
{
    private readonly ITransportService _transportService;

    public TransportController(ITransportService transportService)
    {
        _transportService = transportService;
    }

    [HttpGet]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<TransportView>>> List()
    {
        // The awaited List<TransportView> converts implicitly to ActionResult, so it is sent as a
        // 200 body.
        return await _transportService.List();
    }

    [HttpPost]
    [Authorize(Roles = "User")]
    public async Task<ActionResult> Create(TransportView model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        // The service result is not awaited into a value, so a successful create answers with an
        // empty 200 rather than the new record.
        await _transportService.Create(model);
        return Ok();
    }

    [HttpPut]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Update(TransportView model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _transportService.Update(model);
        return Ok();
    }

    [HttpDelete("{id_transport}")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Delete(int id_transport)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _transportService.Delete(id_transport);
        return Ok();
    }
}

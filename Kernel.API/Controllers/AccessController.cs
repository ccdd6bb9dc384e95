/*
 * Exposes the user's current view and the missing-URL list over HTTP, passing each call straight
 * to IAccessService. All three actions require the User role and keep no state of their own, so
 * where the current view is kept depends on the service.
 */
using Kernel.Domain.DTO.Configuration.Profile;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class AccessController : ControllerBase
{
  private readonly IAccessService _accessService;

  public AccessController(IAccessService accessService)
  {
    _accessService = accessService;
  }

  [HttpPost("[action]/{view}")]
  [Authorize(Roles = "User")]
  public IActionResult SetCurrentView([FromRoute] string view)
  {
    _accessService.SetCurrentView(view);
    return Ok();
  }

  [HttpGet("[action]")]
  [Authorize(Roles = "User")]
  public ActionResult<string> GetCurrentView()
  {
    return Ok(_accessService.GetCurrentView());
  }

    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> GetMissingUrls()
    {
        var response = await _accessService.GetMissingUrls();
        return Ok(response);
    }

}

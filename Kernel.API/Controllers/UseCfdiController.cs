/*
 * Serves GET api/UseCfdi/List to callers in the User role, returning the UseCfdiViewModel list
 * from IUseCfdiService unchanged as a 200 body.
 */
using Kernel.Domain.DTO.Configuration.UseCfdi;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class UseCfdiController : ControllerBase
{
    private readonly IUseCfdiService _useCfdiService;

    public UseCfdiController(IUseCfdiService useCfdiService)
    {
        _useCfdiService = useCfdiService;
    }

    /// <summary>
    /// The [action] token adds the method name to the route path.
    /// </summary>
    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<UseCfdiViewModel>>> List()
    {
        return await _useCfdiService.List();
    }
}

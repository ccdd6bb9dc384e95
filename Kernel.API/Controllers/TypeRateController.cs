/*
 * Serves the list of rate types at GET api/TypeRate/List to callers in the User role, passing
 * through whatever ITypeRateService.List returns as a 200 body.
 */
using Kernel.Domain.DTO.Configuration.TypeRates;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class TypeRateController : ControllerBase
{
    private readonly ITypeRateService _typeRateService;

    public TypeRateController(ITypeRateService typeRateService)
    {
        _typeRateService = typeRateService;
    }

    /// <summary>
    /// The [action] token adds the method name to the route.
    /// </summary>
    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<TypeRateViewModel>>> List()
    {
        return await _typeRateService.List();
    }
}

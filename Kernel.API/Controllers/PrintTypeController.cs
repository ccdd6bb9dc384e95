/*
 * Returns the service's print type list, and only to callers in the User role.
 */
using Kernel.Domain.DTO.Configuration.PrintType;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class PrintTypeController
{
    private readonly IPrintTypeService _printTypeService;

    public PrintTypeController(IPrintTypeService printTypeService)
    {
        _printTypeService = printTypeService;
    }

    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<PrintTypeViewModel>>> List()
    {
        var result = await _printTypeService.List();
        // The List converts implicitly to ActionResult, so a 200 with the list is returned without
        // Ok().
        return result;
    }
}

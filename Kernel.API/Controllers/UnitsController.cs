/*
 * Provides Admin-only create, list, update and delete endpoints at api/Units, forwarding each call
 * to IUnitService. List and Create return data as a 200 body, while Update and Delete return an
 * empty 200. Create, Update and Delete answer invalid model state with 400 and its errors.
 */
using Kernel.Domain.DTO.Configuration.Units;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class UnitsController : ControllerBase
{
    private readonly IUnitService _unitService;
    public UnitsController(IUnitService unitService)
    {
        _unitService = unitService;
    }

    [HttpGet]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<UnitViewModel>>> List()
    {
        return await _unitService.List();
    }

    [HttpPost]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create(CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // The service's result for the new unit is the response body, whereas Update and Delete
        // send nothing back.
        var new_unit = await _unitService.Create(model);

        return Ok(new_unit);
    }

    [HttpPut]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Update(UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _unitService.Update(model);
        return Ok();
    }

    /// <summary>
    /// The id comes from the route, as in DELETE api/Units/4.
    /// </summary>
    [HttpDelete("{id_unit}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete(int id_unit)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _unitService.Delete(id_unit);
        return Ok();
    }
}

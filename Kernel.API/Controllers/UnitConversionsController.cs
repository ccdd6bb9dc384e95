/*
 * Provides Admin-only endpoints at api/UnitConversions that manage conversion records and compute
 * conversions. Besides create, list, update and delete, GetLinkedUnits returns the UnitToViewModel
 * list the service finds for a source unit id, and ConvertUnits computes a result. Every action
 * delegates to IUnitConversionService. The write actions answer invalid input with 400 and the
 * model-state errors.
 */
using Kernel.Domain.DTO.Configuration.UnitConversions;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class UnitConversionsController : ControllerBase
{
    private readonly IUnitConversionService _unitConversionService;

    public UnitConversionsController(IUnitConversionService unitConversionService)
    {
        _unitConversionService = unitConversionService;
    }

    [HttpPost]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create(CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // The service's result for the new conversion is returned as the body instead of an empty
        // 200.
        var result = await _unitConversionService.Create(model);

        return Ok(result);
    }

    [HttpGet]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<UnitConversionViewModel>>> List()
    {
        return await _unitConversionService.List();
    }

    /// <summary>
    /// The path is GET api/UnitConversions/GetLinkedUnits/{id_unit_from}, and the id taken from the
    /// path is the only input.
    /// </summary>
    [HttpGet("[action]/{id_unit_from}")]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<UnitToViewModel>>> GetLinkedUnits(int id_unit_from)
    {
        return await _unitConversionService.GetLinkedUnits(id_unit_from);
    }

    [HttpPut]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Update(UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _unitConversionService.Update(model);
        return Ok();
    }

    [HttpDelete("{id_unit_conversion}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete(int id_unit_conversion)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _unitConversionService.Delete(id_unit_conversion);
        return Ok();
    }

    [HttpPost("[action]")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> ConvertUnits(ConvertUnitModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        
        // The value picks the service overload. A positive value, such as 5, is passed as the
        // third argument. A value of 0 or below calls the two-argument overload with only the unit
        // ids, so a non-positive value never reaches the service.
        if (model.value > 0)
        {
            var result = await _unitConversionService.ConvertUnit(model.id_unit_from, model.id_unit_to, model.value);
            return Ok(result);
        }
        else
        {
            var result = await _unitConversionService.ConvertUnit(model.id_unit_from, model.id_unit_to);
            return Ok(result);
        }
    }
}

/*
 * Provides Admin-only endpoints at api/TypeTransports to list, create, update and delete transport
 * types, plus a lookup of the preparations tied to one type. Each action forwards to
 * ITypeTransportService. Create returns the service's result as the body, and the other write
 * actions return an empty 200. Invalid input on the write actions yields 400 with the model-state
 * errors.
 */
using Kernel.Domain.DTO.Configuration.TypeTransports;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class TypeTransportsController : ControllerBase
{
    private readonly ITypeTransportService _typeTransportService;
    public TypeTransportsController(ITypeTransportService typeTransportService)
    {
        _typeTransportService = typeTransportService;
    }

    [HttpGet]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<TypeTransportViewModel>>> List()
    {
        return await _typeTransportService.List();
    }

    [HttpPost]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create(CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // The value the service returns for the created type is passed back unchanged as the
        // response body.
        var new_typetransport = await  _typeTransportService.Create(model);

        return Ok(new_typetransport);
    }

    [HttpPut]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Update(UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _typeTransportService.Update(model);
        return Ok();
    }

    /// <summary>
    /// The id is bound from the last path segment, as in DELETE api/TypeTransports/3.
    /// </summary>
    [HttpDelete("{id_type_transport}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete(int id_type_transport)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _typeTransportService.Delete(id_type_transport);
        return Ok();
    }

    /// <summary>
    /// The route joins the action name and the id, giving GET api/TypeTransports/GetPreparations/3
    /// for type 3, and the service's list is returned as a 200 body.
    /// </summary>
    [HttpGet("[action]/{id_type_transport}")]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<PreparationsTypeTransportViewModel>>> GetPreparations(int id_type_transport) 
    {
        return await _typeTransportService.GetPreparations(id_type_transport);
    }
}

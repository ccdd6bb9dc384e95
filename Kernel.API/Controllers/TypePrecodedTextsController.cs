/*
 * Provides Admin-only create, list, update and delete endpoints at api/TypePrecodedTexts, each
 * delegating to ITypePrecodedTextService. Create and Update take separate view models. Create
 * echoes the object the service returns, while Update and Delete reply with an empty 200. Invalid
 * input on the write actions gets a 400 that carries the model-state errors.
 */
using Kernel.Domain.DTO.Configuration.TypePrecodedTexts;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class TypePrecodedTextsController : ControllerBase
{
    private readonly ITypePrecodedTextService _typePrecodedTextService;
    public TypePrecodedTextsController(ITypePrecodedTextService typePrecodedTextService)
    {
        _typePrecodedTextService = typePrecodedTextService;
    }

    [HttpGet]
    [Authorize(Roles = "Admin")]
    public async Task<ActionResult<List<TypePrecodedTextViewModel>>> List()
    {
        return await _typePrecodedTextService.List();
    }

    [HttpPost]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create(CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // Whatever the service returns for the new record becomes the 200 body, so the client
        // receives it in the same response.
        var new_type_precoded_text = await _typePrecodedTextService.Create(model);

        return Ok(new_type_precoded_text);
    }

    [HttpPut]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Update(UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _typePrecodedTextService.Update(model);
        return Ok();
    }

    [HttpDelete("{id_type_precoded_text}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete(int id_type_precoded_text)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _typePrecodedTextService.Delete(id_type_precoded_text);
        return Ok();
    }
}

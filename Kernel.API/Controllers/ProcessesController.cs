/*
 * Provides create, update, list and delete for process records, and manages which processes are
 * linked to a section or an exam and which users belong to a section. Each action passes its body
 * or route values straight to IProcessService. Writes check ModelState first and return an empty
 * 200. Reads return the service's list directly as the 200 body.
 */
using Kernel.Domain.DTO.Configuration.Processes;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class ProcessesController : ControllerBase
{
    private readonly IProcessService _processService;

    public ProcessesController(IProcessService processService)
    {
        _processService = processService;
    }

    /// <summary>
    /// This action has no action segment in its route, so it answers POST api/Processes itself. The
    /// other POST actions add their action name to the route.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] ProcessModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _processService.Create(model);

        return Ok();
    }

    [HttpPut("[action]")]
    public async Task<IActionResult> Update([FromBody] ProcessModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _processService.Update(model);

        return Ok();
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<ProcessModel>>> List()
    {
        var result = await _processService.List();
        return result;
    }

    /// <summary>
    /// The route value is named id_area and is passed unchanged to the service's Delete. For
    /// example, DELETE api/Processes/5 sends 5.
    /// </summary>
    [HttpDelete("{id_area}")]
    public async Task<IActionResult> Delete([FromRoute] int id_area)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _processService.Delete(id_area);

        return Ok();
    }

    /// <summary>
    /// Takes the same SectionProcessModel body as SaveOrUpdateProccesesInExam, but calls a
    /// different service method.
    /// </summary>
    [HttpPost("[action]")]
    public async Task<IActionResult> SaveProccesInSection([FromBody] SectionProcessModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _processService.SaveProccesInSection(model);

        return Ok();
    }

    /// <summary>
    /// Both route values are required, and enable_reception must parse as a bool. For example, GET
    /// api/Processes/GetProccessInSection/3/true passes 3 and true.
    /// </summary>
    [HttpGet("[action]/{id_section}/{enable_reception}")]
    public async Task<ActionResult<List<ProcessModel>>> GetProccessInSection(int id_section, bool enable_reception)
    {
        var result = await _processService.GetProccessInSection(id_section, enable_reception);
        return result;
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> SaveOrUpdateProccesesInExam([FromBody] SectionProcessModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _processService.SaveOrUpdateProccesesInExam(model);

        return Ok();
    }

    [HttpGet("[action]/{id_exam}")]
    public async Task<ActionResult<List<ProcessModel>>> GetProccessInExam(int id_exam)
    {
        // Returned through the implicit ActionResult conversion, which gives a 200 with the list
        // as JSON.
        var result = await _processService.GetProccessInExam(id_exam);
        return result;
    }

    /// <summary>
    /// Returns UserSectionViewModel items, not ProcessModel ones, for the section id in the route.
    /// </summary>
    [HttpGet("[action]/{id_section}")]
    public async Task<ActionResult<List<UserSectionViewModel>>> GetUsersFromSection(int id_section)
    {
        var result = await _processService.GetUsersFromSection(id_section);
        return result;
    }
}

/*
 * Maps analyte and characteristic maintenance onto IInfoAnalyteCharacteristicService: creation,
 * updates, listings, deletion and per-exam listings. Actions that take input check model state
 * first, then forward to the service. Creates and the delete answer an empty 200. Updates return
 * whatever the service reports. Listings return the service's list directly as the body. No
 * authorization attribute appears on this controller or its actions.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.InfoAnalytes;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]

public class InfoAnalyteController : ControllerBase
    {
        private readonly IInfoAnalyteCharacteristicService _infoAnalyteService;
        public InfoAnalyteController(IInfoAnalyteCharacteristicService infoAnalyteService)
        {
            _infoAnalyteService = infoAnalyteService;
        }

    #region Analytes

    [HttpPost("[action]")]
    public async Task<IActionResult> CreateAnalyte([FromBody] CreateUpdateAnalyteViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _infoAnalyteService.CreateAnalyte(model);
        return Ok();
    }




   [HttpPut("[action]")]
   public async Task<IActionResult> UpdateAnalyte([FromBody] CreateUpdateAnalyteViewModel model,[FromQuery] bool valid_updated=false)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var response = await _infoAnalyteService.UpdateAnalyte(model, valid_updated);
        return Ok(response);
    }



    #endregion



    #region Characteristics


    [HttpPost("[action]")]
    public async Task<IActionResult> CreateCharacteristic([FromBody] CreateUpdateCharacteristicViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _infoAnalyteService.CreateCharacteristic(model);
        return Ok();
    }




    [HttpPut("[action]")]
    public async Task<IActionResult> UpdateCharacteristic([FromBody] CreateUpdateCharacteristicViewModel model,[FromQuery] bool valid_updated = false)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var response= await _infoAnalyteService.UpdateCharacteristic(model, valid_updated);
        return Ok(response);
    }




    #endregion

    [HttpGet("[action]")]
    public async Task<ActionResult<List<InfoAnalyteCharacteristicView>>> ListAnalytes()
    {
        // The listing takes no input, so unlike the create and update actions it has no
        // model-state check.
        var response = await _infoAnalyteService.ListAnalytes();
        return response;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<InfoAnalyteCharacteristicView>>> ListCharacteristics()
    {
        var response = await _infoAnalyteService.ListCharacteristics();
        return response;
    }


    /// <summary>
    /// The route has no action segment, so the call is DELETE api/InfoAnalyte/{id}; for example,
    /// DELETE api/InfoAnalyte/12 passes 12 to the service, while a non-numeric segment fails int
    /// binding and returns 400.
    /// </summary>
    [HttpDelete("{id_info_analyte}")]
    public async Task<IActionResult> Delete([FromRoute] int id_info_analyte)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _infoAnalyteService.Delete(id_info_analyte);
        return Ok();
    }

    [HttpGet("[action]/{id_exam}")]
    public async Task<ActionResult<List<InfoAnalyteCharacteristicView>>> ListFromExam([FromRoute] int  id_exam)
    {    
        var response = await _infoAnalyteService.ListFromExam(id_exam);
        return response;
    }
    /// <summary>
    /// This takes the same exam id as ListFromExam but asks the service's ListFromExamMethods for
    /// its list.
    /// </summary>
    [HttpGet("[action]/{id_exam}")]
    public async Task<ActionResult<List<InfoAnalyteCharacteristicView>>> ListFromExamMethods([FromRoute] int id_exam)
    {
        var response = await _infoAnalyteService.ListFromExamMethods(id_exam);
        return response;
    }


}

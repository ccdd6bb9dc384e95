/*
 * Exposes profile configuration under api/Profiles and turns each request into one call on the
 * injected IProfileService, returning either its result or an empty 200. Write actions check
 * ModelState first and answer 400 with the binding errors before the service is touched. Creating
 * and deleting a profile need the Admin role. Updating, removing an exam from a profile and
 * reading an exam by id and type need User, and the remaining actions carry no role attribute
 * here. Several routes pack multiple ids into one path segment separated by commas.
 */
using Kernel.Domain.DTO.Configuration.Profiles;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class ProfilesController : ControllerBase
{
    /// <summary>
    /// Set once by dependency injection in the constructor; every action routes its work through
    /// this single service instance.
    /// </summary>
    private readonly IProfileService _profileService;

    public ProfilesController(IProfileService profileService)
    {
        _profileService = profileService;
    }

    /// <summary>
    /// The ActionResult wrapper turns the service's list into a 200 response body without an
    /// explicit Ok call.
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<List<ProfileViewModel>>> List()
    {
        var result = await _profileService
            .List();

        return result;
    }

    /// <summary>
    /// Returns 200 with whatever the service's Create produces, so the client gets the service
    /// result and not only a status.
    /// </summary>
    [HttpPost]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create([FromBody] CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        var result = await _profileService
            .Create(model);

        return Ok(result);
    }

    [HttpPut]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _profileService
            .Update(model);

        return Ok();
    }

    [HttpDelete("{id_profile}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete([FromRoute] int id_profile)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _profileService
            .Delete(id_profile);

        return Ok();
    }

    /// <summary>
    /// The [action] token makes this route Delete/{id_profile},{id_profile_exam}; for example
    /// Delete/5,12 passes 5 and 12 to DeleteExamProfile. id_profile_exam has no attribute but still
    /// binds from the route because the template names it.
    /// </summary>
    [HttpDelete("[action]/{id_profile},{id_profile_exam}")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Delete([FromRoute] int id_profile, int id_profile_exam)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _profileService
            .DeleteExamProfile(id_profile, id_profile_exam);

        return Ok();
    }

    /// <summary>
    /// isWorkOrder is false when the query string omits it and is forwarded unchanged to
    /// ListProfileExam.
    /// </summary>
    [HttpGet("[action]")]
    public async Task<ActionResult<List<SearchProfileExam>>> SearchProfileExam([FromQuery] string query, [FromQuery] bool isWorkOrder = false)
    {
        var result = await _profileService
            .ListProfileExam(query, isWorkOrder);

        return result;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<SearchProfileSupplies>>> ListProfileSupplies([FromQuery] string query, [FromQuery] bool isWorkOrder = false)
    {
        var result = await _profileService
            .ListProfileSupplies(query, isWorkOrder);

        return result;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<SearchProfile>>> SearchProfile([FromQuery] string query)
    {
        var result = await _profileService
            .ListProfile(query);

        return result;
    }

    [HttpGet("[action]/{id_profile}")]
    public async Task<ActionResult<ProfileViewModelById>> ListDetailProfile([FromRoute] int id_profile)
    {
        var result = await _profileService.
            ListProfileById(id_profile);

        return result;
    }

    /// <summary>
    /// Six route values share one segment, e.g. FindProfileId/3,1,2,40,7,9. The service gets
    /// is_membership ahead of validation_strict, plus a fixed true as its final argument, so the
    /// query order differs from the call order.
    /// </summary>
    [HttpGet("[action]/{id_profile},{id_branch},{id_commercial_line},{id_patient},{id_company},{id_doctor}")]
    public async Task<ActionResult<FindProfileViewModel?>> FindProfileId(
        [FromRoute] int id_profile, [FromRoute] int id_branch, [FromRoute] int id_commercial_line,
        [FromRoute] int id_patient, [FromRoute] int id_company, [FromRoute] int id_doctor = 0,
        [FromQuery] bool validation_strict = false, [FromQuery] bool is_membership = false)
    {
        var result = await _profileService
            .FindProfileId(id_profile, id_branch, id_commercial_line, id_patient, id_company, id_doctor, is_membership, validation_strict, true);
        return result;
    }

    /// <summary>
    /// tipo has no attribute but binds from the route, since the template names it.
    /// </summary>
    [HttpGet("[action]/{id_profile_exam}/{tipo}")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<ProfileExamViewModel>> FindProfileExamFromIdType([FromRoute] int id_profile_exam, string tipo)
    {
        var result = await _profileService
            .FindProfileExamFromIdType(id_profile_exam, tipo);

        return result;
    }

    /// <summary>
    /// FromForm binds the model from form fields, so this endpoint expects a form post rather than
    /// a JSON body.
    /// </summary>
    [HttpPost("[action]")]
    public async Task<IActionResult> UploadProfilesCsv([FromForm] UploadProfilesCsv model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _profileService
            .UploadProfileCsv(model);

        return Ok();
    }

    [HttpGet("[action]/{id_profile}")]
    public async Task<ActionResult<List<ListPricesByRates>>> getPriceFromRates(int id_profile)
    {
        var result = await _profileService
            .getPriceFromRates(id_profile);

        return result;
    }

    /// <summary>
    /// Both values are taken raw from the path, and the string the service returns becomes the
    /// response body.
    /// </summary>
    [HttpGet("[action]/{numero}/{id_analyte}")]
    public async Task<ActionResult<string>> RecorteCadena([FromRoute] string numero, [FromRoute] int id_analyte)
    {
        string result = await _profileService
            .RecorteCadena(numero, id_analyte);

        return result;
    }

    /// <summary>
    /// Same lookup as FindProfileId, but the route has no doctor segment, so 0 is passed for the
    /// doctor id, with the same flag order and trailing true.
    /// </summary>
    [HttpGet("[action]/{id_profile},{id_branch},{id_commercial_line},{id_patient},{id_company}")]
    public async Task<ActionResult<FindProfileViewModel?>> FindProfileIdMicro(
        [FromRoute] int id_profile, [FromRoute] int id_branch, [FromRoute] int id_commercial_line,
        [FromRoute] int id_patient, [FromRoute] int id_company,
        [FromQuery] bool validation_strict = false, [FromQuery] bool is_membership = false)
    {
        var result = await _profileService
            .FindProfileId(id_profile, id_branch, id_commercial_line, id_patient, id_company, 0, is_membership, validation_strict, true);
        return result;
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<SearchProfileExamCode>>> SearchCodeProfileExam([FromQuery] string query)
    {
        var result = await _profileService
            .ListProfileExamCode(query);

        return result;
    }
}

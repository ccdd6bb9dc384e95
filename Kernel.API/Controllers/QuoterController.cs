/*
 * Handles quotes under api/Quoter: creating, updating, listing, deleting and filtering them,
 * listing tests for a work order from a quote code, reporting over a date range, and producing a
 * PDF document. Creation passes the caller's user id, read from the request principal, to the
 * service. The create, update, list and delete actions need the User role. The document,
 * work-order, filter and report actions carry no role attribute. PDF downloads go through a shared
 * file utility and point at the Storage/Temp folder.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Quoter;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class QuoterController : ControllerBase
{
    private readonly IQuoterService _quoterService;
    /// <summary>
    /// Static, so one instance is shared by every request and every controller instance rather than
    /// being injected.
    /// </summary>
    static IFileUtility fileUtility = new IFileUtility();


    public QuoterController(IQuoterService quoterService)
    {
        _quoterService = quoterService;
    }

    [HttpPost]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Create([FromBody] CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // Derives the user id from the request's ClaimsPrincipal so it can be passed to the
        // service along with the model.
        var userId = ITokenUtility.ObtenerUsuario(User);

        var result = await _quoterService
            .Create(model, userId);
        return Ok(result);
    }

    [HttpPut("[action]")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _quoterService
            .Update(model);
        return Ok();
    }

    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<ListQuoterViewModel>>> List()
    {
        var result = await _quoterService.List();
        return result;
    }

    [HttpDelete("{id_quoter}")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> DeleteQuoter([FromRoute] int id_quoter)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _quoterService
            .Delete(id_quoter);

        return Ok();
    }

    [HttpDelete("[action]/{id_quoter_test}")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> DeleteQuoterTest([FromRoute] int id_quoter_test)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        // The service's second argument is always null for requests coming through this endpoint.
        await _quoterService
            .DeleteQuoterTest(id_quoter_test, null);

        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> CreateDocumentQuoter([FromBody] GetQuoterModel model)
    {
        // The PDF is generated before the send_email check, so it is built in both branches;
        // filePath is the relative path Storage/Temp/fileName.
        var fileName = await _quoterService.CreatePdfQuoter(model);

        var filePath = Path.Combine("Storage", "Temp", fileName);

        // When send_email is set, the caller gets a fixed text reply instead of the file download.
        if (model.send_email)
        {
            return Ok("Correo enviado");
        }

        return fileUtility.DownloadFile(fileName, filePath, "application/pdf");
    }

    /// <summary>
    /// The quote code and four ids share one segment separated by commas, e.g.
    /// GetTestByWorkOrder/ABC,1,2,3,4.
    /// </summary>
    [HttpGet("[action]/{code_quoter},{id_branch},{id_commercial_line},{id_client},{id_company}")]
    public async Task<ActionResult<ListTestByWorkOrder>> GetTestByWorkOrder([FromRoute] string code_quoter,
        int id_branch, int id_commercial_line, int id_client, int id_company)
    {
        var result = await _quoterService
            .ListTestWorkOrder(code_quoter, id_branch, id_commercial_line, id_client, id_company);

        return result;
    }

    /// <summary>
    /// Both query filters are optional and stay null when omitted; date is forwarded as a raw
    /// string without parsing.
    /// </summary>
    [HttpGet("[action]/{id_branch}/{id_commercial_line}")]
    public async Task<ActionResult<List<ListQuoterViewModel>>> FilterQuoter([FromRoute]int id_branch, int id_commercial_line,
        [FromQuery] string? code_or_name = null, [FromQuery] string? date = null)
    {
        var result = await _quoterService
            .FindQuoter(id_branch, id_commercial_line, code_or_name, date);

        return result;
    }

    [HttpGet("[action]/{date_ini}/{date_end}")]
    public async Task<ActionResult<QuoterInformation>> ReportQuoter([FromRoute] string date_ini, string date_end)
    {
        var result = await _quoterService.ReportQuoter(date_ini, date_end);
        return result;
    }
}

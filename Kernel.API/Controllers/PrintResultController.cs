/*
 * Exposes endpoints that turn a result sheet, looked up by nim and password, into a PDF download,
 * a Base64 preview, an email send or a generated result file. Every download and preview action
 * calls the service's DownloadSheetResults, which returns a file name. An empty or null name
 * becomes a 404. Otherwise the name is joined under Storage/Temp and the file is read from there.
 * The file is read right after the service returns, so the service must have written it by then.
 * Both static utility objects are created once and shared by all requests.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.PrintResultCaptures;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class PrintResultController : ControllerBase
{
    private readonly IPrintResultService _printResultService;
    /// <summary>
    /// Static, so this one instance is created once and used by every request this controller
    /// handles.
    /// </summary>
    private static IFileUtility fileUtility = new IFileUtility();
    private static IFromFileUtility fromFileUtility = new IFromFileUtility();

    public PrintResultController(IPrintResultService printResultService)
    {
        _printResultService = printResultService;
    }

    [HttpGet("[action]/{nim}/{password}")]
    public async Task<ActionResult<MedicalResultsView>> GetResultFromNimAndPassword(string nim, string password)
    {
        var result = await _printResultService.GetResultFromNimAndPassword(nim, password);
        return result;
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> DownloadSheetResults([FromBody] NimAndPasswordView model, [FromQuery] bool is_printed = false, [FromQuery] bool is_micro_sanitary = false)
    {
        // Passes 1 where Preview passes 0, and forwards both query flags unchanged.
        string ruta = await _printResultService.DownloadSheetResults(model.nim, model.password, model.type, 1, is_printed, is_micro_sanitary);

        if (string.IsNullOrEmpty(ruta))
        {
            return NotFound();
        }

        // For a returned name such as a.pdf this yields the relative path Storage/Temp/a.pdf, not
        // an absolute one.
        string path = Path.Combine("Storage", "Temp", ruta);

        return fileUtility.DownloadFile(ruta, path, "application/pdf");
    }

    [HttpPost("[action]")]
    public async Task<ActionResult<retornos>> Preview([FromBody] NimAndPasswordView model, [FromQuery] bool is_micro_sanitary = false)
    {
        // Same service call as the download, but with 0 in place of 1 and is_printed always false,
        // whatever the caller sends.
        string ruta = await _printResultService.DownloadSheetResults(model.nim, model.password, model.type, 0, false, is_micro_sanitary);

        if (string.IsNullOrEmpty(ruta))
        {
            return NotFound();
        }

        // The whole file is read into memory, and Base64 grows it by a third. For example, 300 KB
        // of bytes becomes a 400 KB string in cadena.
        var bytes = fromFileUtility.getImage("Storage", "Temp", ruta);
        retornos retornos = new retornos();
        retornos.cadena = Convert.ToBase64String(bytes);

        return Ok(retornos);
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> SendResultForEmail([FromBody] NimAndPasswordView model)
    {
        // The user id comes from the request's User principal, not from the body.
        int userId = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);

        // Passing null for the exam list is what separates this from SendResultForEmailByExam,
        // which passes model.lista_exames to the same service method.
        await _printResultService.SendResultForEmail(model.nim, userId, model.doctor, null);
        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> SendResultForEmailByExam([FromBody] NimAndPasswordSendByExam model)
    {
        int userId = Domain.Utilities.ITokenUtility.ObtenerUsuario(User);

        await _printResultService.SendResultForEmail(model.nim, userId, model.doctor, model.lista_exames);
        return Ok();
    }

    [HttpGet("[action]/{nim}/{is_micro}")]
    public async Task<IActionResult> CreateResultPdf([FromRoute] string nim, [FromRoute] bool is_micro, [FromQuery] bool is_printed = false)
    {
        // is_micro picks between two service methods, and only the other branch passes 1 as a
        // second argument. The client gets an empty 200 either way.
        if (is_micro)
        {
            await _printResultService.MakeResultMicrobiology(nim, is_printed);
        }
        else
        {
            await _printResultService.MakeResult(nim, 1, is_printed);
        }

        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> DownloadSheetResultsByExam([FromBody] NimAndPasswordViewByExam model, [FromQuery] bool is_printed = false)
    {
        // Like DownloadSheetResults, but passes false for the micro-sanitary flag and adds the
        // exam list and letter from the body.
        string ruta = await _printResultService.DownloadSheetResults(model.nim, model.password, model.type, 1, is_printed, false, model.lista_exames, model.letter);

        if (string.IsNullOrEmpty(ruta))
        {
            return NotFound();
        }

        string path = Path.Combine("Storage", "Temp", ruta);

        return fileUtility.DownloadFile(ruta, path, "application/pdf");
    }
}

/// <summary>
/// The JSON body of Preview, with the Base64 text of the file in cadena.
/// </summary>
public class retornos
{
    public string cadena { get; set; }
}

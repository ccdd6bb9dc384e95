/*
 * Serves patient lookups and result PDFs to callers that present the configured "API:Token" value
 * in the query string. Any mismatch ends the request with 401 before a service is called. Patient
 * and exam lists come straight from IMineRioService. For the PDF, IPrintResultService produces a
 * file, which is then returned from the temporary storage folder through a shared file helper.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Kernel.Domain.Interfaces;
using Kernel.API.Utilities;
using Microsoft.Extensions.Configuration;
using Kernel.Domain.DTO.Apis.MineRioApi;
namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class MineRioController : ControllerBase
{
    private readonly IMineRioService _minerioservice;
    private readonly IConfiguration _config;

    private readonly IPrintResultService _printResultService;


    public MineRioController(IMineRioService minerioservice,
                          IConfiguration config,
                          IPrintResultService printResultService)
    {
        _minerioservice = minerioservice;
        _config = config;
        _printResultService = printResultService;

    }

    
   [HttpGet("[action]/{code}")]
    public async Task<ActionResult<List<ListPatientTemp>>> GetPatientCompany([FromQuery] string token, string code)
    {
       string _tokenLocal = _config["API:Token"];
        if (_tokenLocal != token)
        {
             return Unauthorized();
        }
        var response = await _minerioservice.List(code);
        return response;

    }
     /// <summary>
     /// Both values share one path segment, split by a comma: GET
     /// api/MineRio/GetPatientExams/15,ABC binds id_patient = 15 and code = "ABC".
     /// </summary>
     [HttpGet("[action]/{id_patient},{code}")]
    public async Task<ActionResult<List<ListFilterWorkOrderPatient>>> GetPatientExams([FromQuery] string token, [FromRoute]int id_patient, string code)
    {
       string _tokenLocal = _config["API:Token"];
        if (_tokenLocal != token)
        {
             return Unauthorized();
        }
        var response = await _minerioservice.ListFilter(id_patient, code);
        return response;

    }


    /// <summary>
    /// These fields are static, so one helper instance serves every request and every controller
    /// instance.
    /// </summary>
    static IFileUtility fileUtility = new IFileUtility();
    static Kernel.Domain.Utilities.IFromFileUtility fromFileUtility = new Kernel.Domain.Utilities.IFromFileUtility();



      [HttpPost("[action]")]
      public async Task<IActionResult> DownloadLaboratoryPDF([FromQuery] string token, [FromBody] NimPasswordView model)

    {

        string _tokenLocal = _config["API:Token"];
        if (_tokenLocal != token)
        {
            return Unauthorized();
        } 

        var fileName = await _printResultService.DownloadSheetResults(model.nim, model.password, model.type, 1, model.is_printed, false, null, false);


        // The service returns only a file name, and the path built here is relative, so it
        // resolves against the process working directory, as in Storage/Temp/<name>.
        string pathTemp = Path.Combine("Storage", "Temp", fileName);
        var file = fileUtility.DownloadFile(fileName, pathTemp, "application/pdf");
        return file;

    }


}

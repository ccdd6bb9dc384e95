/*
 * Has the service build a work order's ticket or sticker PDF, then streams that file back. The
 * service returns a name that is joined under a fixed Storage folder before the download.
 */
using Kernel.API.Utilities;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class PrintTicketController : ControllerBase
{
    private readonly IPrintTicketService _printTicket;
    private static IFileUtility fileUtility = new IFileUtility();
    public PrintTicketController(IPrintTicketService printTicket)
    {
        _printTicket = printTicket;
    }

    [HttpPost("[action]/{id_work_order}")]
    public async Task<IActionResult> PrintTicket([FromRoute] int id_work_order)
    {
        string ruta = await _printTicket.makeTicket(id_work_order);
        // .pdf is appended only to the path here, while ruta goes to DownloadFile without it.
        // PrintStickers, by contrast, uses its name unchanged under Storage/Stickers.
        string path = Path.Combine("Storage", "Temp", ruta + ".pdf");

        return fileUtility.DownloadFile(ruta, path, "application/pdf");
    }

    [HttpGet("[action]/{id_work_order}")]
    public async Task<IActionResult> PrintStickers([FromRoute] int id_work_order)
    {
        string ruta = await _printTicket.printStickers(id_work_order, null, false);
        string path = Path.Combine("Storage", "Stickers", ruta);

        return fileUtility.DownloadFile(ruta, path, "application/pdf");
    }

}

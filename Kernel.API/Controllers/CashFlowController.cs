/*
 * Records cash-flow movements and serves their printed PDFs. Create and CreateGlobal resolve the
 * calling user's id from the request principal and pass it with the model to ICashFlowService,
 * returning the new movement id with 200. The print actions ask the service for a file name, build
 * a relative path under Storage/Temp from it and hand that path to a single static file utility
 * shared by every request.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.CashFlow;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CashFlowController : ControllerBase
    {
        private readonly ICashFlowService _cashFlowService;

        /// <summary>
        /// Static and created once, so every controller instance and request uses this same utility
        /// object.
        /// </summary>
        private static readonly IFileUtility fileUtility = new();

        public CashFlowController(ICashFlowService cashFlowService) 
        {
            _cashFlowService = cashFlowService; 
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid) 
            {
                return BadRequest(ModelState);
            }
            // The user id is read from the request's claims principal and passed to the service
            // separately from the model.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            
            int id_new_cash_flow = await _cashFlowService.Create(model, id_user);
            return Ok(id_new_cash_flow);
        }

        [HttpGet("[action]/{id_cash_flow}")]
        public async Task<IActionResult> PrintTicket([FromRoute] int id_cash_flow)
        {
            string name = await _cashFlowService.PrintTicket(id_cash_flow);
            // Worked example: a returned name of T15 gives Storage/Temp/T15.pdf, joined with the
            // platform's path separator; the same name is also passed to DownloadFile alongside
            // the PDF content type.
            string path = Path.Combine("Storage", "Temp", name + ".pdf");
            return fileUtility.DownloadFile(name, path, "application/pdf");
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> PrintCashClosing([FromBody] PrintCashClosingViewModel model)
        {
            // This is a POST with a body because the closing print takes a whole view model rather
            // than a single id; the path is then built exactly as in PrintTicket.
            string name = await _cashFlowService.PrintCashClosing(model);
            string path = Path.Combine("Storage", "Temp", name + ".pdf");
            return fileUtility.DownloadFile(name, path, "application/pdf");
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> CreateGlobal([FromBody] CreateViewModelGlobal model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Same user resolution as Create, but the model type and the service method differ.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            
            int id_new_cash_flow = await _cashFlowService.CreateGlobal(model, id_user);
            return Ok(id_new_cash_flow);
        }

    }
}

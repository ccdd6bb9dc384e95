/*
 * Accepts an uploaded image and returns the result of IOCRService.prueba as an OCRIneReturn body.
 */
using Kernel.Domain.DTO.Configuration.OCR;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class OCRController : ControllerBase
    {
        private readonly IOCRService _ocrService;

        public OCRController(IOCRService ocrService)
        {
            _ocrService = ocrService;
        }
        [HttpPost("[action]")]
        public async Task<ActionResult<OCRIneReturn>> prueba(IFormFile rutaImagen)
        {
            if (!ModelState.IsValid) { return BadRequest(ModelState); }
            var response = await _ocrService.prueba(rutaImagen);
            return Ok(response);
        }
    }
}

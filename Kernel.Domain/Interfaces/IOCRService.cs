/*
 * Exposes one method that takes an uploaded IFormFile image and returns an OCRIneReturn.
 */
using Kernel.Domain.DTO.Configuration.OCR;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface IOCRService
    {
        Task<OCRIneReturn> prueba(IFormFile rutaImagen);
    }
}

/*
 * Passes metadata requests to IDownloadMetadataService. A posted MetadataViewModel goes to its
 * Conexion method. The list and indicator reads share SearchMetadataViewModel as the filter, and
 * only the list also takes pagination.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Metadata;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MetadataController : ControllerBase
    {
        private readonly IDownloadMetadataService _downloadMetadataService;

        public MetadataController(IDownloadMetadataService downloadMetadataService)
        {
            _downloadMetadataService = downloadMetadataService;
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] MetadataViewModel model)
        {
            //se valida si el modelState tiene algun error 
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            // Despite the action name, the work is done by Conexion, and whatever it returns is
            // sent as the 200 body.
            var result = await _downloadMetadataService.Conexion(model);

                return Ok(result);
                       
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<PageResult<ListMetadataViewModel>>> List([FromQuery] SearchMetadataViewModel model, [FromQuery] IPaginationUtility pagination)
        {
            var metadatos =  await _downloadMetadataService.List(model,pagination);
            return metadatos;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<IndicatorsViewModel>> GetIndicators([FromQuery] SearchMetadataViewModel model)
        {
            var metadatos = await _downloadMetadataService.GetIndicators(model);
            return metadatos;
        }
    }
}

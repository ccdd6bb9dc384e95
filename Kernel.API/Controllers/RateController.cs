/*
 * Exposes rate endpoints under api/Rate, each handing its input to the injected rate service and
 * wrapping what comes back. List and lookup return the service's view models, while create, update
 * and delete answer with an empty 200 once the service call finishes. Every action except the
 * Excel export requires the User role. The export asks the service for a file name, combines it
 * under Storage/Temp and streams that file through a file utility shared by every request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.Rates;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RateController : ControllerBase
    {
        private readonly IRateService _rateService;
        /// <summary>
        /// Static, so a single instance is created with the class and shared by every request and
        /// controller instance, unlike the service, which is injected per controller.
        /// </summary>
        private static IFileUtility _fileUtility = new IFileUtility();
        public RateController(IRateService rateService)
        {
            this._rateService = rateService;
        }

        //! List Rates
        //* GET: api/[controller]/List
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<RateViewModel>>> List()
        {
            var result = await _rateService.List();
            // The list converts implicitly into ActionResult and is sent as the 200 body.
            return result;
        }

        //! Create Rate
        //* POST: api/Rate/Create
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            // Rejects a body that failed binding or validation with 400 and the error details
            // before the service is called.
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _rateService.Create(model);

            return Ok();
        }

         //! Update Rate
        //* PUT: api/Rate
        [HttpPut]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _rateService.Update(model);

            return Ok();
        }

         //! Delete Rate
        //* DELETE: api/Rate/{id_rate}
        [HttpDelete("{id_rate}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_rate)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // The id comes from the last URL segment, e.g. DELETE api/Rate/7 passes 7.
            await _rateService.Delete(id_rate);

            return Ok();
        }

         //! Get Id Rate
        //* GET: api/Rate/GetRateId/{id_rate}
        [HttpGet("[action]/{id_rate}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<FindRateViewModel>> GetRateId([FromRoute] int id_rate)
        {

            var result = await this._rateService.GetRateId(id_rate);

            return result;
        }
         //! Create Rate excel
        //* GET: api/Rate/CreateExcelRate/{id_rate}
        [HttpGet("[action]/{id_rate}")]
        public async Task<IActionResult> CreateExcelRate([FromRoute] int id_rate)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            var result = await _rateService.CreateExcelRate(id_rate);
            // The service returns only a file name, e.g. "x.xls" becomes Storage/Temp/x.xls, a
            // relative path.
            var path = System.IO.Path.Combine("Storage", "Temp", result);

            // The file name doubles as the download name, and the content type is fixed to the
            // Excel type.
            return _fileUtility.DownloadFile(result, path, "application/vnd.ms-excel");
        }
    }
}

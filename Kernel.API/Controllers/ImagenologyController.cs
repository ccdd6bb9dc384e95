/*
 * Exposes imaging exam operations over HTTP and hands each request to IImagenologyService after
 * one of two gates. The first gate is authorization for the "User" role. The second is a
 * query-string token that must equal the "API:Token" configuration value. Lookups and the exam
 * list return the service result as the response body. Capture and release also pass the caller's
 * user id, taken from the request principal, to the service.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Apis.Imagenology;
using Kernel.Domain.DTO.Configuration.Imagenology;
using Kernel.Domain.Entities.Configuration;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]

public class ImagenologyController : ControllerBase
    {
        private readonly IImagenologyService _imagenology;
        private readonly IConfiguration _config;

    public ImagenologyController(IImagenologyService imagenology, IConfiguration config)
        {
            _imagenology = imagenology;
            _config = config;
        }



        [HttpGet("[action]/{nim}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ImagenologyViewModel>> GetDataFromNim([FromRoute] string nim)
        {
            var result = await _imagenology.GetDataFromNim(nim);
            return Ok(result);

        }


        /// <summary>
        /// This is the same lookup as GetDataFromNim, but it carries no role authorization; the
        /// caller proves access with the configured token instead.
        /// </summary>
        [HttpGet("[action]/{nim}")]
        public async Task<ActionResult<ImagenologyViewModel>> GetDataFromNim2([FromQuery] string token, [FromRoute] string nim)
        {
            // The token check runs first, so a wrong or missing token yields 401 even when the
            // route data is otherwise valid.
            string _tokenLocal = _config["API:Token"];
            if (_tokenLocal != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var result = await _imagenology.GetDataFromNim(nim);
            return Ok(result);

        }




        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> CaptureResultsFromNim([FromBody] CaptureResultsFromNim model)
        {
            // The integer id obtained from the authenticated principal travels with the model, so
            // the service receives who captured the results.
            int _user = Kernel.Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
            var result = await _imagenology.CaptureResultsFromNim(model, _user);
            return Ok(result);

        }

    [HttpGet("[action]/{nim}")]
    [Authorize(Roles = "User")]
    public async Task<IActionResult> ReleaseExamFromNim([FromRoute] string nim)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        int _user = Kernel.Domain.Utilities.ITokenUtility.ObtenerUsuario(User);
        var result = await _imagenology.ReleaseExamFromNim(nim, _user);
        return Ok(result);

    }


    [HttpGet("[action]")]
    public async Task<ActionResult<List<ListExamImagenology>>> ListExamsImagenoly([FromQuery] string token)
    {
        string _tokenLocal = _config["API:Token"];

        if (_tokenLocal != token)
        {
            return Unauthorized();
        }
        var result = await _imagenology.ListExamsImagenoly();
        // ActionResult<T> converts the returned list implicitly, producing a 200 response with the
        // list as its body.
        return result;




    }
}

/*
 * Exposes quoter operations under api/QuoterDeterminations, backed by IQuoterDeterminationsService
 * and a shared file helper. Create and Update require the User role and pass the caller's user id
 * from ITokenUtility.ObtenerUsuario along with the model; the other actions carry no role
 * attribute. CreateDocumentQuoter asks the service for a PDF file name and then either returns a
 * fixed text or hands the file to fileUtility.DownloadFile. GetPictureFirm reads a PNG from
 * Storage/SamplingFirms. The remaining actions forward route, query or body values to the service
 * and return its result.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.API.Utilities;
    using Kernel.Domain.DTO.Configuration.Micro.Quoter;
    using Kernel.Domain.DTO.Configuration.Quoter;
    using Kernel.Domain.Interfaces;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class QuoterDeterminationsController : ControllerBase
    {
        /// <summary>
        /// A single IFileUtility instance is created once per process and shared by every request
        /// to this controller.
        /// </summary>
        private static IFileUtility fileUtility = new IFileUtility();
        #region Constructor

        private readonly IQuoterService _quoterService;
        private readonly IQuoterDeterminationsService _quoterdeterminationsservice;

        public QuoterDeterminationsController(IQuoterDeterminationsService quoterdeterminationsservice)
        {
            _quoterdeterminationsservice = quoterdeterminationsservice;
        }

        #endregion


        #region Public Methods

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateQuoterModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var id_usuario = ITokenUtility.ObtenerUsuario(User);
            // The service result is returned as the 200 body, so the caller receives whatever
            // Create produces rather than an empty response.
            var response = await _quoterdeterminationsservice.Create(model, id_usuario);
            return Ok(response);
        }


        [HttpPost("[action]")]
        public async Task<IActionResult> CreateDocumentQuoter([FromBody] GetQuoterModel model)
        {
            string nombre_archivo = await _quoterdeterminationsservice.CreatePdfQuoter(model);

            // The path is relative and resolves against the process working directory; a returned
            // name such as Q-1.pdf becomes Storage/Temp/Q-1.pdf, joined with the platform
            // separator.
            string ruta_archivo = Path.Combine("Storage", "Temp", nombre_archivo);
            // When send_email is set, the request ends here with a fixed text body, and no file is
            // returned to the caller.
            if (model.send_email)
            {
                return Ok("Correo enviado");
            }


            return fileUtility.DownloadFile(nombre_archivo, ruta_archivo, "application/pdf");
        }

        [HttpGet("[action]/{date1}/{date2}")]
        public async Task<ActionResult<List<ItemDiary>>> ListQuoter([FromRoute] string date1, [FromRoute] string date2)
        {
            var response = await _quoterdeterminationsservice.ListQuoter(date1, date2);
            return response;
        }

        [HttpGet("[action]/{code}")]
        public async Task<ActionResult<DataSampling>> DetailQuoter([FromRoute] string code)
        {
            var response = await _quoterdeterminationsservice.DetailQuoter(code);
            return response;
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<DataSampling>> SaveQuoter([FromBody] DataSampling model)
        {
            var response = await _quoterdeterminationsservice.SaveQuoter(model);
            return response;
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<ItemDetailSample>> SaveIndividualSample([FromBody] ItemDetailSample model)
        {
            var response = await _quoterdeterminationsservice.SaveIndividualSample(model);
            return response;
        }

        [HttpGet("[action]/{file_name}")]
        public IActionResult GetPictureFirm(string file_name)
        {
            // Path.GetFileName keeps only the last segment of the supplied name, so a value such
            // as a/b.png reads b.png from the SamplingFirms folder. A missing file makes
            // ReadAllBytes throw, and that exception reaches the pipeline unhandled.
            var path = Path.Combine("Storage", "SamplingFirms", Path.GetFileName(file_name));
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            // The content type is always image/png, whatever the file actually holds.
            return File(bytes, "image/png");
        }

        [HttpGet("[action]/{code}")]
        public async Task<IActionResult> FindQuoter([FromRoute] string code)
        {
            var response = await _quoterdeterminationsservice.FindQuoter(code);

            return Ok(response);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateQuoter model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var id_usuario = ITokenUtility.ObtenerUsuario(User);
            await _quoterdeterminationsservice.Update(model, id_usuario);

            return Ok();
        }

        [HttpGet("[action]/{id_mic_detail_sample}")]
        public async Task<ActionResult<RespItemDetailSample>> GetDataDetailSample([FromRoute] int id_mic_detail_sample)
        {
            var response = await _quoterdeterminationsservice.GetDataDetailSample(id_mic_detail_sample);
            return Ok(response);
        }

        /// <summary>
        /// Both filters are optional query-string values; when they are omitted they stay null and
        /// are passed to the service as null.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListQuoterMicViewModel>>> ListMic(string? date_from = null, string? date_to = null)
        {
            var response = await _quoterdeterminationsservice.ListMic(date_from, date_to);
            return response;

        }

        #endregion
    }
}

/*
 * Exposes patient records under api/Patient, passing each request to the injected IPatientService
 * and turning its result into an HTTP response. Write actions check model state first and answer
 * 400 with its errors before the service is reached. Read actions return the service's list or
 * page as the 200 body. All actions except FindPatientId and UpdateMembership require the "User"
 * role.
 */
using Kernel.Domain.DTO.Configuration.Patients;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PatientController : ControllerBase
    {
        private readonly IPatientService _patientService;
        public PatientController(IPatientService patientService)
        {
            this._patientService = patientService;
        }
        
        /// <summary>
        /// With no template this maps to POST api/Patient. The service's create result becomes the
        /// 200 body, while Update and Delete return an empty 200.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await this._patientService.Create(model);
            return Ok(response);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._patientService.Update(model);
            return Ok();
        }

        /// <summary>
        /// For example, DELETE api/Patient/42 binds id_patient = 42. A non-numeric segment leaves a
        /// model-state error and yields 400.
        /// </summary>
        [HttpDelete("{id_patient}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_patient)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._patientService.Delete(id_patient);
            return Ok();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<PatientViewModel>>> List()
        {
            var response = await this._patientService.List();
            return response;
        }

        /// <summary>
        /// The filters bind from the query string and stay null when omitted, so the service
        /// receives null for each filter the caller leaves out.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<PageResult<PatientViewModel>>> ListPatient([FromQuery] IPaginationUtility pagination, string? search = null, string? curp = null, string? name = null, string? phone = null, string? email = null, bool? membership = null)
        {
            var list = await this._patientService.ListPatient(pagination, search, curp, name, phone, email, membership);
            return list;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<SearchPatientViewModel>>> SearchPatient([FromQuery] string query)
        {
            var response = await this._patientService.SearchList(query);
            return response;
        }
        
        /// <summary>
        /// No role attribute is set on this action. unique_uuid is optional and is forwarded as
        /// null when absent, alongside the id taken from the path.
        /// </summary>
        [HttpGet("[action]/{id_patient}")]
        public async Task<ActionResult<FindPatientViewModel>> FindPatientId([FromRoute] int id_patient, [FromQuery] string? unique_uuid=null)
        {
            var response = await this._patientService.FindPatientId(id_patient, unique_uuid);
            return response;
        }
        
        /// <summary>
        /// Binds form fields instead of a JSON body, so callers send form-encoded or multipart
        /// content.
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateShort([FromForm] UpdateShortViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._patientService.UpdateShort(model);
            return Ok();
        }
        
        /// <summary>
        /// The filter model travels in a POST body rather than the query string.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<PatientViewModel>>> FilterPatients([FromBody] FilterPatientViewModel model)
        {
            var response = await this._patientService.FilterPatients(model);
            return response;
        }

        /// <summary>
        /// A parameterless GET that runs the service's UpdateMembership and answers an empty 200.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<IActionResult> UpdateMembership()
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._patientService.UpdateMembership();
            return Ok();
        }

        /// <summary>
        /// Unlike Update, this returns the service's result as the 200 body.
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateTaxInformation([FromBody] UpdateTaxDataModel model)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await this._patientService.UpdateTaxInformation(model);
            return Ok(response);
        }
    }
}

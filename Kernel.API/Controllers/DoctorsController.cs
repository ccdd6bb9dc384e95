/*
 * Exposes doctor records through IDoctorService. Create, Update and Delete need the "User" role
 * and check ModelState first. Create returns the doctor the service produces as the 200 body. The
 * read actions carry no role attribute and pass query or route values straight to the service,
 * returning its result as the body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Doctors;
using Kernel.Domain.DTO.PreventiveMedicine.Programs;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class DoctorsController : ControllerBase
    {

        private readonly IDoctorService _doctorService;
        public DoctorsController(IDoctorService doctorService)
        {
            _doctorService = doctorService;
        }

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var doctor = await _doctorService.Create(model);
            return Ok(doctor);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _doctorService.Update(model);
            return Ok();
        }


        [HttpGet("[action]")]
        public async Task<ActionResult<PageResult<DoctorViewModel>>> List([FromQuery] IPaginationUtility pagination, [FromQuery] string? search = null, [FromQuery] bool? only_commercial_partner = null)
        {
            var doctors = await _doctorService.List(pagination, search, only_commercial_partner);
            return doctors;
        }      

        /// <summary>
        /// The route value id_speciality is what the doctor service's Delete receives, e.g. DELETE
        /// api/Doctors/4 passes 4.
        /// </summary>
        [HttpDelete("{id_speciality}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_speciality)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _doctorService.Delete(id_speciality);

            return Ok();
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<SearchDoctorViewModel>>> SearchDoctor([FromQuery] string query)
        {
            var result = await _doctorService.SearchDoctor(query);
            return result;
        }

        /// <summary>
        /// A single id from the path, e.g. GET api/Doctors/FindDoctorId/9, is handed to the service
        /// as is.
        /// </summary>
        [HttpGet("[action]/{id_doctor}")]
        public async Task<ActionResult<DoctorViewModel>> FindDoctorId([FromRoute] int id_doctor)
        {
            var result = await _doctorService.FindDoctorId(id_doctor);
            return result;
        }

        [HttpGet("[action]/{date_ini}/{date_end}")]
        public async Task<ActionResult<DoctorInformation>> ReportDoctors([FromRoute] string date_ini, string date_end)
        {
            var information = await _doctorService.ReportDoctors(date_ini, date_end);
            return information;
        }

    }
}

/*
 * Exposes HTTP endpoints under api/Sampling that pass each request straight to the injected
 * ISamplingService. Each endpoint returns either the service's result or an empty 200 response.
 * The controller keeps no state besides that service reference, so the endpoints can be called in
 * any order. Only the two listing endpoints and Create carry a User role requirement; the exam and
 * profile endpoints have no Authorize attribute in this class.
 */
using Kernel.Domain.DTO.Configuration.Samplings;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SamplingController : ControllerBase
    {
        private readonly ISamplingService _samplingService;

        public SamplingController(ISamplingService samplingService)
        {
            _samplingService = samplingService;
        }

        /// <summary>
        /// With [action] routing this resolves to GET api/Sampling/ListSamplingItems, and the
        /// service's list converts implicitly into the ActionResult.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<SamplingItemView>>> ListSamplingItems()
        {
            return await _samplingService.ListSamplingItems();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<SamplingView>>> ListSamplings()
        {
            return await _samplingService.ListSamplings();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult> Create(SamplingView model)
        {
            await _samplingService.Create(model);

            return Ok();
        }

        [HttpPost("[action]")]
        public async Task<ActionResult> SaveSamplingFromExam(SamplingExamViewModel model)
        {
            await _samplingService.SaveSamplingFromExam(model);

            return Ok();
        }

        /// <summary>
        /// The {id_exam} segment binds by name to the parameter, so GET
        /// api/Sampling/GetSamplingFromExam/7 passes 7 to the service.
        /// </summary>
        [HttpGet("[action]/{id_exam}")]
        public async Task<SamplingExamViewModel> GetSamplingFromExam(int id_exam)
        {
            return await _samplingService.GetSamplingFromExam(id_exam);
        }

        [HttpGet("[action]/{id_profile}")]
        public async Task<List<SamplingExamViewModel>> GetSamplingFromProfile(int id_profile)
        {
            return await _samplingService.GetSamplingFromProfile(id_profile);
        }
    }
}

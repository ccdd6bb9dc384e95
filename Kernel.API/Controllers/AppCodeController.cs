/*
 * Serves HTTP endpoints for app codes: create, update, delete and several listings, all forwarded
 * to IAppCodeService. Most actions need the User role. The two patient actions at the end instead
 * compare a token query parameter with the API:Token configuration value. ListAppCodesInterface
 * has neither check. Write actions return an empty 200 once the service call finishes without
 * throwing.
 */
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Kernel.Domain.DTO.Configuration.AppCodes;
using Kernel.Domain.DTO.Apis.AppCodesApi;
using Kernel.Domain.DTO.Apis;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AppCodeController : ControllerBase
    {
        private readonly IAppCodeService _appCodeService;
        /// <summary>
        /// Read only by the token-checked actions to fetch API:Token.
        /// </summary>
        private readonly IConfiguration _config;

        public AppCodeController(IAppCodeService appCodeService, IConfiguration config)
        {
            _appCodeService = appCodeService;
            _config = config;
        }

        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] AppCodeView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _appCodeService.Create(model);
            return Ok();
        }

        /// <summary>
        /// This action is routed to /Update, while UpdateAppCode is routed to /UpdateAppCode with a
        /// different view model and service method, so the two PUT routes don't collide.
        /// </summary>
        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] AppCodeView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _appCodeService.Update(model);
            return Ok();
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AppCodeListView>>> ListAnalytes()
        {
            var analytes = await _appCodeService.ListAnalytes();
            // The list converts implicitly to ActionResult, giving a 200 response with the list as
            // its body.
            return analytes;
        }



        [HttpDelete("{id_app_code}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_app_code)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _appCodeService.Delete(id_app_code);
            return Ok();
        }

        /// <summary>
        /// There is no Authorize attribute here, so this lookup by machine model is reachable
        /// without the User role.
        /// </summary>
        [HttpGet("[action]/{id_machine_model}")]
        public async Task<ActionResult<List<AppCodesInterfaz>>> ListAppCodesInterface([FromRoute] int id_machine_model)
        {
            var appCodesInterface = await _appCodeService.ListInterfaceAppCodes(id_machine_model);
            return appCodesInterface;
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> UpdateAppCode([FromBody] UpdateAppCodeView model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _appCodeService.UpdateCodeApp(model);
            return Ok();
        }

        /// <summary>
        /// This uses POST rather than GET because the filter is a list of GetListAppCodes sent in
        /// the request body.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListAppCodesExams>>> ListAppCodesExam([FromBody] List<GetListAppCodes> model)
        {
            var appCodes = await _appCodeService.ListAppCodesExam(model);
            return appCodes;
        }

        /*APIS PATIENT*/
        [HttpPost("[action]")]
        public async Task<ActionResult<ResponseViewAppCodePatient>> ListAppCodeByPatient([FromBody] ModelAppCodeByNim model, [FromQuery] string token)
        {
            // The configured secret must equal the token query value exactly; on a mismatch the
            // action returns 401 without calling the service.
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await _appCodeService.ListAppCodeByPatient(model);
            return response;
        }

        [HttpPost("[action]")]
        public async Task<ActionResult<ListToExamByAppCodes>> ListExamsByAppCode([FromBody] ModelViewByAppCode model, [FromQuery] string token)
        {
            // The same token gate as ListAppCodeByPatient runs before the body is passed to
            // ListExamsByAppCode.
            var tokenApi = _config["API:Token"];
            if (tokenApi != token)
            {
                return Unauthorized();
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await _appCodeService.ListExamsByAppCode(model);
            return response;
        }
    }
}

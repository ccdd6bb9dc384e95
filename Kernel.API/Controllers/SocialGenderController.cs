/*
 * Offers creation and listing of social gender entries under api/SocialGender, passing each
 * request to ISocialGenderService. Create is a POST to the controller root and answers 400 for an
 * invalid body, while List returns the service's list at api/SocialGender/List.
 */
using Kernel.Domain.DTO.Configuration.SocialGender;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SocialGenderController : ControllerBase
    {
        private readonly ISocialGenderService _socialGenderService;

        public SocialGenderController(ISocialGenderService socialgenderservice)
        {
            _socialGenderService = socialgenderservice;
        }

        [HttpPost]
        public async Task<IActionResult> Create([FromBody] SocialGenderView model)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _socialGenderService.Create(model);

            return Ok();
        }

        /// <summary>
        /// The service's list converts implicitly into the ActionResult, giving a 200 response.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<SocialGenderList>>> List()
        {
            return await _socialGenderService.List();
        }
    }
}

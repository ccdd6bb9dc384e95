/*
 * Maintains the CatNom catalog through api/CatNom via ICatNomService, using separate shapes for
 * input and output. POST takes a CreateViewModel, PUT api/CatNom/Update takes an UpdateViewModel,
 * and GET api/CatNom/List returns ListModel items. The writes need the User role and return an
 * empty 200; the list action carries no authorization attribute.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.Domain.DTO.Configuration.Micro.CatNom;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class CatNomController : ControllerBase
    {
        #region Constructor
        private readonly ICatNomService _catnomsService;

        public CatNomController(ICatNomService catnomsService)
        {
            _catnomsService = catnomsService;
        }

        #endregion

        #region Public Methods
        [HttpPost]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _catnomsService.Create(model);
            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _catnomsService.Update(model);
            return Ok();
        }

        /// <summary>
        /// The awaited list is converted implicitly into the result; with the default formatters, a
        /// null value would be written as 204 rather than 200.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<ListModel>>> List()
        {
            var response = await _catnomsService.List();
            return response;
        }

        /// <summary>
        /// The key is read from the path, as in DELETE api/CatNom/3; a non-numeric segment produces
        /// 400 before the service is reached.
        /// </summary>
        [HttpDelete("{id_mic_nom}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_mic_nom)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _catnomsService.Delete(id_mic_nom);
            return Ok();
        }

        #endregion
    }
}

/*
 * Manages precoded texts under api/PrecodedTexts by forwarding each request to the injected
 * IPrecodedTextService. Creating, updating, deleting and reordering need the "Admin" role and
 * validate their input, returning 400 with the model-state errors before the service is called.
 * ListOrderPrecodedText and ListPrecodedTextFromAnalyte carry no role attribute, while List and
 * GetFromTypePrecodedText do. The two order actions exchange ChangeOrderPrecodedText lists keyed
 * by the same id_type_precoded_text route value, so a client can read an order and post an edited
 * list back.
 */
using Kernel.Domain.DTO.Configuration.PrecodedTexts;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PrecodedTextsController : ControllerBase
    {
        private readonly IPrecodedTextService _precodedTextService;
        public PrecodedTextsController(IPrecodedTextService precodedTextService)
        {
            this._precodedTextService = precodedTextService;
        }
        
        /// <summary>
        /// A bare GET api/PrecodedTexts returns the service's full list as the 200 body.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<PrecodedTextViewModel>>> List()
        {
            var list = await this._precodedTextService.List();
            return list;
        }

        /// <summary>
        /// The path value binds to id_precoded_text; for example, GET
        /// api/PrecodedTexts/GetFromTypePrecodedText/5 passes 5 to the service.
        /// </summary>
        [HttpGet("[action]/{id_precoded_text}")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<PrecodedTextViewModel>>> GetFromTypePrecodedText([FromRoute] int id_precoded_text)
        {
            var list = await this._precodedTextService.GetFromTypePrecodedText(id_precoded_text);
            return list;
        }

        /// <summary>
        /// Unlike Update and Delete, the service's create result is echoed back as the 200 body.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var precodedTextCreate = await this._precodedTextService.Create(model);
            return Ok(precodedTextCreate);
        }

        [HttpPut]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._precodedTextService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_precoded_text}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_precoded_text)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._precodedTextService.Delete(id_precoded_text);
            return Ok();
        }

        [HttpGet("[action]/{id_type_precoded_text}")]
        public async Task<ActionResult<List<ChangeOrderPrecodedText>>> ListOrderPrecodedText([FromRoute] int id_type_precoded_text)
        {
            var list = await this._precodedTextService.ListOrderPrecodedText(id_type_precoded_text);
            return list;
        }

        /// <summary>
        /// The type id comes from the path and the list from the body. Success answers an empty 200
        /// with no list in the body.
        /// </summary>
        [HttpPost("[action]/{id_type_precoded_text}")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<List<ChangeOrderPrecodedText>>> UpdateListOrderPrecodedText([FromRoute] int id_type_precoded_text,[FromBody] List<ChangeOrderPrecodedText> model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._precodedTextService.UpdateListOrderPrecodedText(id_type_precoded_text,model);
            return Ok();
        }

        /// <summary>
        /// Posts one CreateOrUpdateAvailable body to the service and answers an empty 200.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult> CreateOrUpdateAvailables([FromBody] CreateOrUpdateAvailable model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._precodedTextService.CreateOrUpdateAvailables(model);
            return Ok();
        }

        /// <summary>
        /// Unlike the other reads, the list is wrapped in Ok(...) explicitly. The analyte id is
        /// taken from the path.
        /// </summary>
        [HttpGet("[action]/{id_analyte}")]
        public async Task<ActionResult<List<PrecodedTextViewModel>>> ListPrecodedTextFromAnalyte([FromRoute] int id_analyte)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var response = await this._precodedTextService.ListPrecodedTextFromAnalyte(id_analyte);
            return Ok(response);
        }

        
    }
}

/*
 * Manages special discounts under api/SpecialDiscount. ApplySpecialDiscountWorkOrder is limited to
 * the User role and every other action to Admin. Several actions resolve the caller's user id from
 * the request principal through ITokenUtility: Create and GetInformation write it into the model's
 * id_user, while AuthorizedSpecialDiscount and ApplySpecialDiscountWorkOrder pass it as a separate
 * argument. The service does the work, and its results come back wrapped in 200 responses, except
 * in GetInformationById, which returns the entity for implicit conversion.
 */
using Kernel.Domain.DTO.Configuration.SpecialDiscounts;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using Kernel.API.Utilities;
using Kernel.Entities.Configuration;
using System.Collections.Generic;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SpecialDiscountController : ControllerBase
    {
        private readonly ISpecialDiscountService _specialDiscountService;

        public SpecialDiscountController(ISpecialDiscountService specialDiscountService)
        {
            _specialDiscountService = specialDiscountService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<List<ListSpecialDiscountViewModel>> List()
        {
            return await _specialDiscountService.List();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var user = ITokenUtility.ObtenerUsuario(User);

            // id_user is set after validation, so whatever the client sent in that field is
            // replaced by the token's user before the service sees the model.
            model.id_user = user;

            var result = await _specialDiscountService.Create(model);

            return Ok(result);
        }

        /// <summary>
        /// This is a GET that takes the discount id from the route and the authorizing user's id
        /// from the token, and it has no model-state check.
        /// </summary>
        [HttpGet("[action]/{id_special_discount}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> AuthorizedSpecialDiscount([FromRoute] int id_special_discount)
        {
            int user = ITokenUtility.ObtenerUsuario(User);

            await _specialDiscountService.AuthorizedSpecialDiscount(id_special_discount, user);

            return Ok();
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _specialDiscountService.Update(model);

            return Ok();
        }

        /// <summary>
        /// The action name is part of the path, so the route is DELETE
        /// api/SpecialDiscount/Delete/{id_special_discount}.
        /// </summary>
        [HttpDelete("[action]/{id_special_discount}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_special_discount)
        {
            await _specialDiscountService.Delete(id_special_discount);

            return Ok();
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> GetInformation([FromBody] GetInformationModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var user = ITokenUtility.ObtenerUsuario(User);

            model.id_user = user;

            var result = await _specialDiscountService.GetInformation(model);

            return Ok(result);
        }

        [HttpGet("[action]/{code}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> ValidateCode([FromRoute] string code)
        {
            // The code is bound as a raw string route segment, and the service's result is
            // returned in a 200 whatever it contains.
            var result = await _specialDiscountService.ValidateCode(code);

            return Ok(result);
        }

        [HttpGet("[action]/{id_special_discount}")]
        [Authorize(Roles = "Admin")]
        public async Task<ActionResult<SpecialDiscount>> GetInformationById([FromRoute] int id_special_discount)
        {
            // ActionResult<SpecialDiscount> converts the returned entity implicitly into the
            // response.
            var result = await _specialDiscountService.GetInformationById(id_special_discount);

            return result;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<ValidateCodeViewModel>> ApplySpecialDiscountWorkOrder([FromBody] SpecialDiscountWOViewModel model)
        {

            // The user id is passed to the service as its own argument instead of being written
            // into the model as Create does.
            int userId = ITokenUtility.ObtenerUsuario(User);

            var result = await _specialDiscountService.ApplySpecialDiscountWorkOrder(model, userId);

            return Ok(result);
        }
    }
}

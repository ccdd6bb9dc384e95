/*
 * Manages common discounts. Users in the User role may list them; Admin-role users create, update,
 * delete and authorize them and resolve names; the search actions carry no authorization
 * attribute. Create and AuthorizedCommonDiscount take the acting user's id from the request
 * principal. Every other action passes route, query or body values straight to
 * ICommonDiscountService and wraps the result in a 200.
 */
using Kernel.API.Utilities;
using Kernel.Domain.DTO.Configuration.CommonDiscounts;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class CommonDiscountController : ControllerBase
    {
        private readonly ICommonDiscountService _commonDiscountService;

        public CommonDiscountController(ICommonDiscountService commonDiscountService)
        {
            _commonDiscountService = commonDiscountService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<ListCommonDiscountsViewModel>>> List()
        {
            var list = await _commonDiscountService.List();
            return list;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CommonDiscountViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // This overwrites any id_user_created the client sent, so the creator passed to the
            // service is the caller resolved from the principal.
            int id_user = ITokenUtility.ObtenerUsuario(User);
            model.id_user_created = id_user;

            var common_discount = await _commonDiscountService.Create(model);

            return Ok(common_discount);
        }

        [HttpPut("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Update([FromBody] CommonDiscountViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Unlike Create, no user field is stamped here; the model goes to the service as
            // bound.
            var common_discount = await _commonDiscountService.Update(model);
            return Ok(common_discount);
        }

        [HttpDelete("{id_common_discount}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_common_discount)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            await _commonDiscountService.Delete(id_common_discount);
            return Ok();
        }

        /// <summary>
        /// Both values come from the path, e.g. GET
        /// api/CommonDiscount/AuthorizedCommonDiscount/9/true. A segment that does not parse as an
        /// int or a bool fails binding and leads to a 400.
        /// </summary>
        [HttpGet("[action]/{id_common_discount}/{is_unauthorized}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> AuthorizedCommonDiscount([FromRoute] int id_common_discount, [FromRoute] bool is_unauthorized)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The caller's id is passed to the service together with the discount id and the flag.
            int id_user = ITokenUtility.ObtenerUsuario(User);

            await _commonDiscountService.AuthorizedCommonDiscount(id_common_discount, id_user, is_unauthorized);
            return Ok();
        }

        /// <summary>
        /// This is a POST so the ids can travel as a JSON array body, e.g. [3, 7]; whatever the
        /// service returns is wrapped in a 200.
        /// </summary>
        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> GetNameList([FromBody] List<int> array_id_common_discount)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }
            var list = await _commonDiscountService.GetNameList(array_id_common_discount);
            return Ok(list);
        }

        /// <summary>
        /// The query string value is forwarded as is, e.g. ?query=abc, and the service's result is
        /// returned inside Ok.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<SearchCommonDiscountViewModel>> SearchCommonDiscount([FromQuery] string query)
        {
            var list = await _commonDiscountService.SearchCommonDiscount(query);
            return Ok(list);
        }

        /// <summary>
        /// Three integer route segments in fixed order (patient, commercial line, branch), e.g.
        /// .../SearchCommonDiscountByPatient/10/2/1.
        /// </summary>
        [HttpGet("[action]/{id_patient}/{id_commercial_line}/{id_branch}")]
        public async Task<ActionResult<List<ListFilterCompaingModel>>> SearchCommonDiscountByPatient([FromRoute] int id_patient, [FromRoute] int id_commercial_line, [FromRoute] int id_branch)
        {
            var list = await _commonDiscountService.SearchCommonDiscountByPatient(id_patient, id_commercial_line, id_branch);
            return Ok(list);
        }

        /// <summary>
        /// Five path segments in fixed order. is_membership must parse as true or false, and all
        /// five values reach the service in the same order.
        /// </summary>
        [HttpGet("[action]/{id_common_discount}/{id_patient}/{id_commercial_line}/{id_branch}/{is_membership}")]
        public async Task<ActionResult<ListFilterExamsProfilesCommonDiscount>> GetExamsProfilesInCommonDiscount([FromRoute] int id_common_discount, [FromRoute] int id_patient, [FromRoute] int id_commercial_line, [FromRoute] int id_branch, [FromRoute] bool is_membership)
        {
            var list = await _commonDiscountService.GetExamsProfilesInCommonDiscount(id_common_discount, id_patient, id_commercial_line, id_branch, is_membership);
            return Ok(list);
        }
    }
}

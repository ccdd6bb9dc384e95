/*
 * Exposes HTTP endpoints for agreement payments, each handing its input straight to the injected
 * IAgreementPaymentService and returning the result or an empty 200. Create and Delete need the
 * Admin role, while the two listing routes carry no Authorize attribute.
 */
using Kernel.Domain.DTO.Configuration.AgreementPayment;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AgreementPaymentController : ControllerBase
    {
        private readonly IAgreementPaymentService _agreementPayment;

        public AgreementPaymentController(IAgreementPaymentService agreementPayment)
        {
            _agreementPayment = agreementPayment;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Create([FromBody] CreateAgreementPaymentViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // The user id is read from the caller's claims principal and overwrites any id_user
            // the body carried, so the payment is recorded against the authenticated caller.
            int userId = ITokenUtility.ObtenerUsuario(User);
            model.id_user = userId;
            await _agreementPayment.Create(model);
            return Ok();
        }

        /// <summary>
        /// Both keys share one path segment split by a comma, e.g. GET
        /// api/AgreementPayment/List/7,3 binds id_agreement 7 and number_period 3.
        /// </summary>
        [HttpGet("[action]/{id_agreement},{number_period}")]
        public async Task<ActionResult<List<ListAgreementPayment>>> List([FromRoute] int id_agreement, int number_period)
        {
            var response = await _agreementPayment.List(id_agreement,number_period);
            return Ok(response);
        }

        [HttpDelete("{id_agreement_payment}")]
        [Authorize(Roles = "Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_agreement_payment)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _agreementPayment.Delete(id_agreement_payment);

            return Ok();
        }

        /// <summary>
        /// The route value is named id_company but is passed to ListAgreements as the client whose
        /// agreements are listed.
        /// </summary>
        [HttpGet("[action]/{id_company}")]
        public async Task<ActionResult<List<ListAgreementByClient>>> ListAgreementByClient([FromRoute] int id_company)
        {
            var response = await _agreementPayment.ListAgreements(id_company);

            return Ok(response);
        }
    }
}

/*
 * Provides list, create, update and delete endpoints for sellers under api/Seller, each delegating
 * to ISellerService. Create and Update reject an invalid body with 400 before calling the service,
 * and Delete takes the seller id from the route. No action declares an Authorize attribute.
 */
using Kernel.Domain.DTO.Configuration.Sellers;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SellerController : ControllerBase
    {
        private readonly ISellerService _sellerService;

        public SellerController(ISellerService sellerService)
        {
            _sellerService = sellerService;
        }

        [HttpGet("[action]")]
        public async Task<ActionResult<List<SellerViewModel>>> List()
        {
            return await _sellerService.List();
        }

        [HttpPost("[action]")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sellerService.Create(model);

            return Ok();
        }

        /// <summary>
        /// A bare [HttpPut] maps to PUT api/Seller itself, whereas List and Create have routes that
        /// end in their action names.
        /// </summary>
        [HttpPut]
        public async Task<IActionResult> Update([FromBody] UpdateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sellerService.Update(model);

            return Ok();
        }

        /// <summary>
        /// DELETE api/Seller/5 binds 5 to id_seller; the state check guards against a value that
        /// fails to bind as an int.
        /// </summary>
        [HttpDelete("{id_seller}")]
        public async Task<IActionResult> Delete([FromRoute] int id_seller)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await _sellerService.Delete(id_seller);

            return Ok();
        }
    }
}

/*
 * Handles prices under api/Price through the injected IPriceService. Create, Update and Delete
 * require the "User" role, validate their input and return an empty 200. The three reads (List,
 * GetTimes and ListPrice) carry no role attribute here. List and ListPrice both take a rate id
 * from the path plus pagination and an optional search from the query; they differ only in the
 * view model paged back, PriceViewModel versus PriceDashboardViewModel.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Price;
using Kernel.Domain.DTO.Configuration.Selects;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PriceController : ControllerBase
    {
        private readonly IPriceService _priceService;
        public PriceController(IPriceService priceService)
        {
            this._priceService = priceService;
        }

        [HttpPost("[action]")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Create([FromBody] CreateViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._priceService.Create(model);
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

            await this._priceService.Update(model);
            return Ok();
        }

        [HttpDelete("{id_price}")]
        [Authorize(Roles = "User")]
        public async Task<IActionResult> Delete([FromRoute] int id_price)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            await this._priceService.Delete(id_price);
            return Ok();
        }

        /// <summary>
        /// For example, GET api/Price/List/3?search=abc calls the service with id_rate 3 and "abc";
        /// without search the service receives null.
        /// </summary>
        [HttpGet("[action]/{id_rate}")]
        public async Task<ActionResult<PageResult<PriceViewModel>>> List([FromRoute] int id_rate, [FromQuery] IPaginationUtility pagination, string? search = null)
        {
            var list = await this._priceService.List(id_rate, pagination, search);
            return list;
        }

        /// <summary>
        /// Takes no input and returns the service's SelectItem list for GET api/Price/GetTimes.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<SelectItem>>> GetTimes()
        {
            var list = await this._priceService.GetTimes();
            return list;
        }

        /// <summary>
        /// Same binding as List; for example, GET api/Price/ListPrice/3 sends id_rate 3 with a null
        /// search.
        /// </summary>
        [HttpGet("[action]/{id_rate}")]
        public async Task<ActionResult<PageResult<PriceDashboardViewModel>>> ListPrice([FromRoute] int id_rate, [FromQuery] IPaginationUtility pagination, string? search = null)
        {
            var list = await this._priceService.ListPrice(id_rate, pagination, search);
            return list;
        }

    }
}

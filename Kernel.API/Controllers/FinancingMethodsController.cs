/*
 * Exposes the financing methods as a read-only list at GET api/FinancingMethods/GetFinancing for
 * callers in the User role, returning whatever IFinancingMethodsService.List yields.
 */
using Kernel.Domain.DTO.Configuration.FinancingMethods;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class FinancingMethodsController : ControllerBase
    {
        private readonly IFinancingMethodsService _financingMethodsService;
        public FinancingMethodsController(IFinancingMethodsService financingMethodsService)
        {
            _financingMethodsService = financingMethodsService;
        }

        /// <summary>
        /// Listado formas de financiamientos
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<FinancingMethodsViewModel>>> GetFinancing()
        {
            // No filtering or paging happens here; the full list from the service becomes the 200
            // body.
            var data = await _financingMethodsService.List();
            return data;
        }
    }
}

/*
 * Exposes read-only catalog lookups over HTTP GET, and each action awaits one ICfdiCatalogsService
 * call and returns its list unchanged. The [action] route token makes each path
 * api/CfdiCatalog/{method name}, and route and query values go straight to the service. Every
 * action requires the User role, and the controller holds no state besides the injected service.
 */
using Kernel.Domain.DTO.Configuration.Cfdi.Catalogs;
using Kernel.Domain.Enums;
using Kernel.Domain.Interfaces.Cfdi;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers.CfdiCatalogs
{
    [Route("api/[controller]")]
    [ApiController]
    public class CfdiCatalogController : ControllerBase
    {
        /// <summary>
        /// Set once by dependency injection in the constructor; no action reassigns it.
        /// </summary>
        private ICfdiCatalogsService _catalogService;

        public CfdiCatalogController(ICfdiCatalogsService catalogsService)
        {
            _catalogService = catalogsService;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListTypeDocument>>> ListTypeDocument()
        {
            var response = await _catalogService.ListTypeDocuments();
            // Returning the list converts it implicitly to an ActionResult, so callers get 200
            // with the list serialized; exceptions from the service are not caught here.
            return response;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListCoins>>> ListCoins()
        {
            var response = await _catalogService.ListCoins();
            return response;
        }

        /// <summary>
        /// Example: GET api/CfdiCatalog/ListTaxRegime/{version}?physical_person=true leaves
        /// moral_person null, and both flags reach the service unchanged.
        /// </summary>
        [HttpGet("[action]/{version}")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<TaxRegimeViewModel>>> ListTaxRegime([FromRoute] string version, [FromQuery] bool? physical_person = null, [FromQuery] bool? moral_person = null)
        {
            var response = await _catalogService.ListTaxRegime(version, physical_person, moral_person);
            return response;
        }

        /// <summary>
        /// Both segments are required route values, as in ListUseCfdi/3/true; [ApiController]
        /// answers with 400 before the action runs if a segment fails to bind as int or bool.
        /// </summary>
        [HttpGet("[action]/{id_tax_regime}/{physical_person}")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListUseCfdiModel>>> ListUseCfdi([FromRoute] int id_tax_regime, [FromRoute] bool physical_person)
        {
            var response = await _catalogService.ListUseCfdi(id_tax_regime, physical_person);
            return response;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListCfdiPeriodicity>>> ListCfdiPeriodicities()
        {
            var response = await _catalogService.ListCfdiPeriodicities();
            return response;
        }

        /// <summary>
        /// id_periodicity is optional; without it the service receives null.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListCfdiMonth>>> ListMonths([FromQuery] int? id_periodicity = null)
        {
            var response = await _catalogService.ListMonths(id_periodicity);
            return response;
        }

        [HttpGet("[action]")]
        [Authorize(Roles = nameof(Roles.User))]
        public async Task<ActionResult<List<ListTypeRelationship>>> ListRelationships()
        {
            var response = await _catalogService.ListRelationships();
            return response;
        }
    }
}

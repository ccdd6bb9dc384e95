/*
 * Offers read-only access to identification tests: GET api/IdentificationTest/List awaits
 * IIdentificationTestService.List and returns its collection as the body. The action has no role
 * attribute.
 */
namespace Kernel.API.Controllers.Micro
{
    using Kernel.Domain.DTO.Configuration.Micro.IdentificationTests;
    using Kernel.Domain.Interfaces.Micro;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    [Route("api/[controller]")]
    [ApiController]
    public class IdentificationTestController : ControllerBase
    {
        #region Constructor
        private readonly IIdentificationTestService _identificationTestService;

        public IdentificationTestController(IIdentificationTestService identificationTestService)
        {
            _identificationTestService = identificationTestService;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Exceptions thrown by the service are not caught here and reach the pipeline's error
        /// handling; a successful list becomes a 200 body through ActionResult&lt;T&gt;.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<ActionResult<List<IdentificationTestModel>>> List()
        {
            var response = await _identificationTestService.List();
            return response;
        }

        #endregion
    }
}

/*
 * Lists work-order priorities through GET api/WorkOrderPriority/ListPriority and returns whatever
 * IWorkOrderPriorityService.ListPriority yields as the body.
 */
namespace Kernel.API.Controllers
{
    using Kernel.Domain.DTO.Configuration.WorkOrderPriority;
    using Kernel.Domain.Interfaces;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Route("api/[controller]")]
    [ApiController]
    public class WorkOrderPriorityController : ControllerBase
    {

        #region Constructor
        private readonly IWorkOrderPriorityService _workOrderPriorityService;

        public WorkOrderPriorityController(IWorkOrderPriorityService workOrderPriorityService)
        {
            _workOrderPriorityService = workOrderPriorityService;
        }

        #endregion



        #region Public Methods

        /// <summary>
        /// Unlike the list actions in the other controllers here, this read requires the User role,
        /// so callers without it are refused before the service is called. A returned list is
        /// wrapped into a 200 body.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<WorkOrderPriorityViewModel>>> ListPriority()
        {
            var response = await _workOrderPriorityService.ListPriority();
            return response;
        }
        #endregion
    }
}

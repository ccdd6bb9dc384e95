/*
 * Returns a work-order number for a branch, obtained from IWorkOrderDayService using the branch id
 * and the current server time.
 */
namespace Kernel.API.Controllers
{
    using Kernel.Domain.Interfaces;
    using Kernel.API.Utilities;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using System;

    [Route("api/[controller]")]
    [ApiController]
    public class WorkOrderDayController : ControllerBase
    {
        #region Constructor
        private readonly IWorkOrderDayService _workOrderDayService;

        public WorkOrderDayController(IWorkOrderDayService workOrderDayService)
        {
            _workOrderDayService = workOrderDayService;
        }

        #endregion


        #region Public Methods

        [HttpGet("[action]/{id_branch}")]
        [Authorize(Roles = "User")]
        public ActionResult<int> MakeNumberWorkOrder([FromRoute]int id_branch)
        {
            // DateTime.Now reads the server's local clock at request time, so two requests for the
            // same branch on either side of local midnight pass different dates.
            var date = DateTime.Now;
            var resp = _workOrderDayService.MakeNumberWorkOrder(id_branch, date);
            return Ok(resp);
        }

        #endregion
    }
}

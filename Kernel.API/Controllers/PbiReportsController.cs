/*
 * Declares the api/PbiReports controller with an injected IPbiReportsService and no actions.
 */
using Microsoft.AspNetCore.Mvc;
using Kernel.Domain.Interfaces;
using Kernel.Domain.DTO;
using Kernel.API.Utilities;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PbiReportsController : ControllerBase
    {
        private readonly IPbiReportsService _biReportsService;
        /// <summary>
        /// Static, so one instance is created when the type initializes and is shared by every
        /// controller instance and request.
        /// </summary>
        private static IFileUtility fileUtility= new IFileUtility();
        public PbiReportsController(IPbiReportsService biReportsService)
        {
            this._biReportsService = biReportsService;
        }
    }
}

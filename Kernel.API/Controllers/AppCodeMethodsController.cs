/*
 * Read-only HTTP endpoints over IAppCodeMethodService, all requiring the User role. They return
 * method lists for an info analyte or an exam, plus the list returned by ListMethodsAvailables.
 */
using Kernel.Domain.DTO.Configuration.AppCodeMethods;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AppCodeMethodsController : ControllerBase
    {
        private readonly IAppCodeMethodService _appCodeMethodService;

        public AppCodeMethodsController(IAppCodeMethodService appCodeMethodService)
        {
            _appCodeMethodService = appCodeMethodService;
        }

        /// <summary>
        /// id_info_analyte has no binding attribute but matches the route template, so it is taken
        /// from the path, e.g. GET api/AppCodeMethods/ListFromInfoAnalyte/15.
        /// </summary>
        [HttpGet("[action]/{id_info_analyte}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AppCodeMethodView>>> ListFromInfoAnalyte(int id_info_analyte)
        {
            var analyteMethod = await _appCodeMethodService.ListFromInfoAnalyte(id_info_analyte);

            return analyteMethod;
        }


        [HttpGet("[action]/{id_exam}")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<AppCodeMethodView>>> ListFromExam(int id_exam)
        {
            var analyteMethod = await _appCodeMethodService.ListFromExam(id_exam);

            return analyteMethod;
        }

        /// <summary>
        /// Returns Method entities from Kernel.Entities.Configuration directly rather than a view
        /// model, so the entity's shape is the response shape.
        /// </summary>
        [HttpGet("[action]")]
        [Authorize(Roles = "User")]
        public async Task<ActionResult<List<Method>>> ListMethodsAvailables()
        {
            var methodAvailables = await _appCodeMethodService.ListMethodsAvailables();

            return methodAvailables;
        }

    }
}

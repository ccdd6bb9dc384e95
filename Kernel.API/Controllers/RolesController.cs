/*
 * Manages security roles and the list of views under api/Roles, and every action is limited to the
 * Admin role. Each action forwards to the injected roles service: create and update share one body
 * model, and update and delete take the role id from the URL. Create and update call the service
 * without an explicit ModelState check. Results come back with 200, with a body only for the two
 * listings.
 */
using Kernel.Domain.DTO.Security.Roles;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RolesController : ControllerBase
    {
        private readonly IRolesService _rolesService;

        public RolesController(IRolesService rolesService)
        {
            this._rolesService = rolesService;
        }

        //! List all Roles
        //* GET: api/[controller]/List
        [HttpGet("[action]")]
        [Authorize(Roles="Admin")]
        public async Task<ActionResult<List<RoleViewModel>>> List()
        {
            var roles = await this._rolesService.ListRoles();
            return Ok(roles);
        }

        //! Create Role
        //* POST: api/[controller]/Create
        [HttpPost("[action]")]
        [Authorize(Roles="Admin")]
        public async Task<IActionResult> Create([FromBody] CreateUpdateRolViewModel model)
        {
           await this._rolesService.CreateRole(model);
           return Ok();
        }

        //! Update Role
        //* PUT: api/[controller]/Update/1
        [HttpPut("[action]/{id_role}")]
        [Authorize(Roles="Admin")]
        public async Task<IActionResult> Update([FromRoute] int id_role, [FromBody] CreateUpdateRolViewModel model)
        {
           // The route id and the body reach the service separately, model first, e.g. PUT
           // api/Roles/Update/4 passes the body along with 4 as the id.
           await this._rolesService.UpdateRole(model, id_role);
           return Ok();
        }

        //! Delete Role
        //* PUT: api/[controller]/Delete/1
        [HttpPut("[action]/{id_role}")]
        [Authorize(Roles="Admin")]
        public async Task<IActionResult> Delete([FromRoute] int id_role)
        {
           // This action is reached with PUT rather than DELETE, so clients call PUT
           // api/Roles/Delete/{id}.
           await this._rolesService.DeleteRole(id_role);
           return Ok();
        }

        //! List all Views
        //* GET: api/[controller]/ListViews/
        [HttpGet("[action]")]
        [Authorize(Roles="Admin")]
        public async Task<ActionResult<List<ViewViewModel>>> ListViews()
        {
            // Views are listed through the roles service and returned with 200.
            var views = await this._rolesService.ListViews();
            return Ok(views);
        }
    }
}

/*
 * Keeps roles and the set of views each role may open. Roles are listed together with their view
 * ids, created, renamed, and deleted by stamping deleted_at. SetViews replaces a role's view links
 * and saves. CreateRole saves the new role first, so that id_role exists before the RoleView rows
 * use it.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Security.Roles;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Models.Security;
using Kernel.Entities.Security;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    public class RolesService : IRolesService
    {
        private readonly DbContextKernel _context;

        public RolesService(DbContextKernel context)
        {
            _context = context;
        }

        /// <summary>
        /// ids_views is a subquery for each role, filled within the same query.
        /// </summary>
        public Task<List<RoleViewModel>> ListRoles() => _context.Roles.Select(r => new RoleViewModel
        {
            id_role = r.id_role, name = r.name, ids_views = _context.RoleViews.Where(v => v.id_role == r.id_role).Select(v => v.id_view).ToList()
        }).ToListAsync();

        public async Task CreateRole(CreateUpdateRolViewModel model)
        {
            var role = new Role { name = model.name };
            _context.Roles.Add(role);
            await _context.SaveChangesAsync();
            await SetViews(role.id_role, model.ids_views);
        }

        public async Task UpdateRole(CreateUpdateRolViewModel model, int id_role)
        {
            (await Find(id_role)).name = model.name;
            // The rename is only tracked here; the SaveChangesAsync inside SetViews stores it
            // together with the new links.
            await SetViews(id_role, model.ids_views);
        }

        private async Task SetViews(int id_role, List<int> ids_views)
        {
            // Replaces rather than merges: every existing link is removed before the given ids are
            // added. A null or empty list therefore leaves the role with no views.
            _context.RoleViews.RemoveRange(_context.RoleViews.Where(v => v.id_role == id_role));
            _context.RoleViews.AddRange((ids_views ?? []).Select(id => new RoleView { id_role = id_role, id_view = id }));
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Marks the role with deleted_at instead of removing it; its view links are left as they
        /// are.
        /// </summary>
        public async Task DeleteRole(int id_role)
        {
            (await Find(id_role)).deleted_at = DateTime.Now;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// An unknown id throws not-found, so no rename, link change or deletion happens for it.
        /// </summary>
        private async Task<Role> Find(int id_role) => 
            await _context.Roles.FirstOrDefaultAsync(r => r.id_role == id_role) ?? throw new KernelNotFoundException("Role not found");

        public Task<List<ViewViewModel>> ListViews() =>
            _context.Views.Select(v => new ViewViewModel { id_view = v.id_view, name = v.name, url = v.url, group = v.group }).ToListAsync();
    }
}

/*
 * Roles: UpdateRole takes the role id separately from the model that CreateRole also uses.
 */
using Kernel.Domain.DTO.Security.Roles;

namespace Kernel.Domain.Interfaces
{
    public interface IRolesService
    {
        Task<List<RoleViewModel>> ListRoles();
        Task CreateRole(CreateUpdateRolViewModel model);
        Task UpdateRole(CreateUpdateRolViewModel model, int id_role);
        Task DeleteRole(int id_role);
        Task<List<ViewViewModel>> ListViews();
    }
}

/*
 * Role shapes. The create/update model carries a name and the view ids granted, RoleViewModel adds
 * the role id, and views are listed singly or in groups.
 */
namespace Kernel.Domain.DTO.Security.Roles;

public class CreateUpdateRolViewModel
{
    public string name { get; set; }
    /// <summary>
    /// Has no initializer, so it is null when a request omits it.
    /// </summary>
    public List<int> ids_views { get; set; }
}

public class RoleViewModel : CreateUpdateRolViewModel
{
    public int id_role { get; set; }
}

public class ViewViewModel
{
    public int id_view { get; set; }
    public string name { get; set; }
    public string url { get; set; }
    public string group { get; set; }
}

public class GroupViewsViewModel
{
    public string group { get; set; }
    public List<ViewViewModel> views { get; set; }
}

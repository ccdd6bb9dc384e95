/*
 * Join row that links one role to one view.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Models.Security;

public class RoleView
{
    [Key] public int id_role_view { get; set; }
    public int id_role { get; set; }
    public int id_view { get; set; }
}

/*
 * Named role with a deletion time; UserRole and RoleView rows point to it.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Security;

public class Role
{
    [Key] public int id_role { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Join row that links one user to one role, so a user with several roles has several rows.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Models.Security;

public class UserRole
{
    [Key] public int id_user_role { get; set; }
    public int id_user { get; set; }
    public int id_role { get; set; }
}

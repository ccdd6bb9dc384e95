/*
 * Join row that links one user to one section.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Models.Security;

public class UserSection
{
    [Key] public int id_user_section { get; set; }
    public int id_user { get; set; }
    public int id_section { get; set; }
}

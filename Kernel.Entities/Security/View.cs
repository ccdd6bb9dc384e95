/*
 * View with a name, a url and a group; RoleView rows link roles to it.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Security;

public class View
{
    [Key] public int id_view { get; set; }
    public string name { get; set; }
    public string url { get; set; }
    public string group { get; set; }
}

using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Security;

public class User
{
    [Key] public int id_user { get; set; }
    public string username { get; set; }
    public string email { get; set; }
    public bool is_admin { get; set; }
}

/*
 * User account with username, email, admin flag and name, the password stored as hash and salt
 * byte arrays, an optional id_helen_users outside id, a card, a two-factor flag and code, and a
 * deletion time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Security;

public class User
{
    [Key] public int id_user { get; set; }
    public string username { get; set; }
    public string email { get; set; }
    public bool is_admin { get; set; }
    public string name { get; set; }
    public byte[] password_hash { get; set; }
    public byte[] password_salt { get; set; }
    public int? id_helen_users { get; set; }
    public string card { get; set; }
    public bool two_factor { get; set; }
    public string two_factor_code { get; set; }
    public DateTime? deleted_at { get; set; }
}

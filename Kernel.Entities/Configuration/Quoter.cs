/*
 * Row in tr_quoters with a code, name and email, the branch, commercial line and user ids, a
 * decimal total and creation and deletion times; QuoterTest rows point back to it through
 * id_quoter.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_quoters")]
public class Quoter
{
    [Key] public int id_quoter { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public int id_branch { get; set; }
    public int id_commercial_line { get; set; }
    public int id_user { get; set; }
    public decimal total { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}

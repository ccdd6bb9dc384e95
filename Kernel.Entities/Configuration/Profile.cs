/*
 * Profile catalogue row that the Table attribute maps to cat_profiles, with Key marking id_profile
 * as its primary key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("cat_profiles")]
public class Profile
{
    [Key] public int id_profile { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

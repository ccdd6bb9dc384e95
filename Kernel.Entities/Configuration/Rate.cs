/*
 * Rate in cat_rates belonging to one rate type, with an is_default flag; Price and Patient rows
 * refer to it by id_rate.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("cat_rates")]
public class Rate
{
    [Key] public int id_rate { get; set; }
    public int id_type_rate { get; set; }
    public string name { get; set; }
    public bool is_default { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Rack with a code and a name, an optional finished_at time and a deletion time; id_rack is the
 * key.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Rack
{
    [Key] public int id_rack { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public DateTime? finished_at { get; set; }
    public DateTime? deleted_at { get; set; }
}

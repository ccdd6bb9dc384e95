/*
 * Named unit with a deletion time; UnitConversion points to it at both ends.
 */
namespace Kernel.Entities.Configuration;

public class Unit
{
    public int id_unit { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

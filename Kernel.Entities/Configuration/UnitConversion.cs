/*
 * Conversion from one unit to another through a double factor, with a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class UnitConversion
{
    public int id_unit_conversion { get; set; }
    public int id_unit_from { get; set; }
    public int id_unit_to { get; set; }
    public double factor { get; set; }
    public DateTime? deleted_at { get; set; }
}

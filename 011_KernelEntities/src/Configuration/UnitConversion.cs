namespace Kernel.Entities.Configuration;

public class UnitConversion
{
    public int id_unit_conversion { get; set; }
}

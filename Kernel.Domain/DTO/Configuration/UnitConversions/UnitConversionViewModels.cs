/*
 * Request and response shapes for unit conversions: the create model carries two unit ids and a
 * factor, the update model adds the conversion's id, and the full view adds both unit names
 * through inheritance.
 */
namespace Kernel.Domain.DTO.Configuration.UnitConversions;

public class CreateViewModel
{
    public int id_unit_from { get; set; }
    public int id_unit_to { get; set; }
    public double factor { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_unit_conversion { get; set; }
}

public class UnitConversionViewModel : UpdateViewModel
{
    public string unit_from { get; set; }
    public string unit_to { get; set; }
}

public class UnitToViewModel
{
    public int id_unit_to { get; set; }
    public string name { get; set; }
    public double factor { get; set; }
}

/// <summary>
/// Input for converting a value from one unit to another, identified by the two unit ids.
/// </summary>
public class ConvertUnitModel
{
    public int id_unit_from { get; set; }
    public int id_unit_to { get; set; }
    public double value { get; set; }
}

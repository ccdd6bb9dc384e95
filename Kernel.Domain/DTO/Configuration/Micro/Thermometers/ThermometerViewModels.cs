/*
 * Thermometer catalogue shapes: creation sends a name and serial_number, and ThermometerViewModel
 * adds id_thermometer for reads.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Thermometers;

public class CreateThermometerViewModel
{
    public string name { get; set; }
    public string serial_number { get; set; }
}

public class ThermometerViewModel : CreateThermometerViewModel
{
    public int id_thermometer { get; set; }
}

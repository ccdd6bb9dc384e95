namespace Kernel.Entities.Configuration.Micro;

public class Thermometer
{
    public int id_thermometer { get; set; }
}

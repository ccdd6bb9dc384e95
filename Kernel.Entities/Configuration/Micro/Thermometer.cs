/*
 * Thermometer record with name, serial number and deleted_at; DetailSample refers to it.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Thermometer
{
    public int id_thermometer { get; set; }
    public string name { get; set; }
    public string serial_number { get; set; }
    public DateTime? deleted_at { get; set; }
}

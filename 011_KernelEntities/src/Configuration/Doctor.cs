namespace Kernel.Entities.Configuration;

public class Doctor
{
    public int id_doctor { get; set; }
    public int? id_rate { get; set; }
    public string name { get; set; }
}

namespace Kernel.Entities.Configuration;

public class Patient
{
    public int id_patient { get; set; }
    public DateTime birthday { get; set; }
    public int id_gender { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public int? id_rate { get; set; }
    public string paternal_surname { get; set; }
    public string maternal_surname { get; set; }
}

namespace Kernel.Entities.Configuration;

public class Company
{
    public int id_company { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public int? id_rate { get; set; }
}

namespace Kernel.Entities.Configuration;

public class Company
{
    public int id_company { get; set; }
    public int? id_rate { get; set; }
}

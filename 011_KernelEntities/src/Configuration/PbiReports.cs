namespace Kernel.Entities.Configuration;

public class PbiReports
{
    public int id_pbi_report { get; set; }
}

using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Analyte
{
    [Key] public int id_analyte { get; set; }
    public int id_exam { get; set; }
    public int id_info_analyte { get; set; }
    public int id_type_analyte { get; set; }
    public int decimals { get; set; }
}

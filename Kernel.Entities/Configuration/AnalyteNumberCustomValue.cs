using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

/// <summary>A text shown in place of a number that falls between min and max.</summary>
[Table("tr_analyte_number_custom_values")]
public class AnalyteNumberCustomValue
{
    [Key] public int id_analyte_number_custom_value { get; set; }
    public int id_analyte { get; set; }
    public decimal? min { get; set; }
    public decimal? max { get; set; }
    public string text { get; set; }
}

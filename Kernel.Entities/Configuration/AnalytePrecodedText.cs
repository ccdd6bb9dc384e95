/*
 * Link row pairing an analyte with a precoded text by their two ids.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class AnalytePrecodedText
{
    [Key] public int id_analyte_precoded_text { get; set; }
    public int id_analyte { get; set; }
    public int id_precoded_text { get; set; }
}

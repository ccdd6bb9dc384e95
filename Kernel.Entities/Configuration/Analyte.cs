/*
 * Entity for one analyte of an exam, with display decimals, an optional unit, a group name,
 * ordering and printing flags.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Analyte
{
    [Key] public int id_analyte { get; set; }
    public int id_exam { get; set; }
    public int id_info_analyte { get; set; }
    public int id_type_analyte { get; set; }
    /// <summary>
    /// The number of decimals used for this analyte's values.
    /// </summary>
    public int decimals { get; set; }
    public string name { get; set; }
    public int? id_unit { get; set; }
    public string group_name { get; set; }
    /// <summary>
    /// order and print_order are separate integers, so the two sequences can differ.
    /// </summary>
    public int order { get; set; }
    public int print_order { get; set; }
    public bool is_historic { get; set; }
    public bool print_chart { get; set; }
    /// <summary>
    /// Nullable timestamp; null while no deletion time is recorded.
    /// </summary>
    public DateTime? deleted_at { get; set; }
}

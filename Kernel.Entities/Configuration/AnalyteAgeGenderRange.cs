/*
 * Reference range for an analyte, selected by method ids, a span from days_from to days_to and an
 * optional gender.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class AnalyteAgeGenderRange
{
    [Key] public int id_analyte_age_gender_range { get; set; }
    public int id_analyte { get; set; }
    public int id_app_code_method { get; set; }
    public int id_exam_method { get; set; }
    public int days_from { get; set; }
    public int days_to { get; set; }
    public int? id_gender { get; set; }
    public bool is_active { get; set; }
    /// <summary>
    /// min and max are nullable and text is a string, so a range can be given by numbers, by text,
    /// or both.
    /// </summary>
    public decimal? min { get; set; }
    public decimal? max { get; set; }
    public string text { get; set; }
}

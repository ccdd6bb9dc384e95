/*
 * Text alert attached to one AnalyteAgeGenderRange, with an is_active flag.
 */
namespace Kernel.Entities.Configuration;

public class AnalyteTextAlert
{
    public int id_analyte_text_alert { get; set; }
    public int id_analyte_age_gender_range { get; set; }
    public bool is_active { get; set; }
    public string text { get; set; }
}

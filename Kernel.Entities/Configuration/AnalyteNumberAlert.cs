/*
 * Numeric alert bounds attached to one AnalyteAgeGenderRange through id_analyte_age_gender_range;
 * either bound may be null.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class AnalyteNumberAlert
{
    [Key] public int id_analyte_number_alert { get; set; }
    public int id_analyte_age_gender_range { get; set; }
    public bool is_active { get; set; }
    public decimal? min { get; set; }
    public decimal? max { get; set; }
}

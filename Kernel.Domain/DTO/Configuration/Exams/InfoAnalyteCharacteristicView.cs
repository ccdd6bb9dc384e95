namespace Kernel.Domain.DTO.Configuration.Exams;

/// <summary>An analyte or characteristic of cat_info_analytes, as the exams list them.</summary>
public class InfoAnalyteCharacteristicView
{
    public int id_info_analyte { get; set; }
    public string name { get; set; }
    public bool is_characteristic { get; set; }
}

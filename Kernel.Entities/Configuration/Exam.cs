/*
 * Exam definition: name, code, abbreviation, optional section and external laboratory, sale and
 * type flags, reference settings and deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class Exam
{
    public int id_exam { get; set; }
    public bool is_simple { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public int? id_section { get; set; }
    public string abbreviation { get; set; }
    /// <summary>
    /// Matches the id_external_laboratory field of ExternalLaboratories; nullable, so an exam may
    /// have none.
    /// </summary>
    public int? id_external_laboratory { get; set; }
    public bool is_referenced { get; set; }
    public bool individual_sale { get; set; }
    public bool is_critic { get; set; }
    public bool is_complete { get; set; }
    public bool is_micro { get; set; }
    public int id_reference_type { get; set; }
    /// <summary>
    /// Held as a string, so a global reference value can hold non-numeric text.
    /// </summary>
    public string global_reference_value { get; set; }
    public DateTime? deleted_at { get; set; }
}

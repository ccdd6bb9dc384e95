/*
 * Ties an exam to an external laboratory under a code string, with deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class ExternalLaboratoryTests
{
    public int id_external_laboratory_test { get; set; }
    public int id_external_laboratory { get; set; }
    public int id_exam { get; set; }
    public string code { get; set; }
    public DateTime? deleted_at { get; set; }
}

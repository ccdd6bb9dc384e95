/*
 * Link row pairing an ExternalLaboratoryTests row with a branch.
 */
namespace Kernel.Entities.Configuration;

public class ExternalLaboratoryTestReceptions
{
    public int id_external_laboratory_test_reception { get; set; }
    public int id_external_laboratory_test { get; set; }
    public int id_branch { get; set; }
}

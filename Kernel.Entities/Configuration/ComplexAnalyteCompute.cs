/*
 * Formula string attached to one analyte through id_analyte.
 */
namespace Kernel.Entities.Configuration;

public class ComplexAnalyteCompute
{
    public int id_complex_analyte_compute { get; set; }
    public int id_analyte { get; set; }
    public string formula { get; set; }
}

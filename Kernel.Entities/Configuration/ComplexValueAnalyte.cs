/*
 * Link row joining a ComplexAnalyteCompute to an analyte id.
 */
namespace Kernel.Entities.Configuration;

public class ComplexValueAnalyte
{
    public int id_complex_value_analyte { get; set; }
    public int id_complex_analyte_compute { get; set; }
    public int id_analyte { get; set; }
}

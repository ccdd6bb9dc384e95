namespace Kernel.Entities.Configuration;

public class ComplexValueAnalyte
{
    public int id_complex_value_analyte { get; set; }
}

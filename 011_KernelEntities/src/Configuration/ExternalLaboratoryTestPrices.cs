namespace Kernel.Entities.Configuration;

public class ExternalLaboratoryTestPrices
{
    public int id_external_laboratory_test_price { get; set; }
}

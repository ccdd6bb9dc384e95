/*
 * Price entry for one ExternalLaboratoryTests row, stamped with created_at, so one test can carry
 * several prices.
 */
namespace Kernel.Entities.Configuration;

public class ExternalLaboratoryTestPrices
{
    public int id_external_laboratory_test_price { get; set; }
    public int id_external_laboratory_test { get; set; }
    public decimal price { get; set; }
    public DateTime created_at { get; set; }
}

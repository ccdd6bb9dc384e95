/*
 * An agreement test's price with its ranges, each holding a min, a max and a percentage. Both the
 * exam and profile ids are nullable, and ranges starts as an empty list rather than null.
 */
namespace Kernel.Domain.DTO.Configuration.AgreementTest;

public class ListAgreementTest
{
    public int id_agreement_test { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
    public List<AgreementTestRangeModel> ranges { get; set; } = new();
}

public class AgreementTestRangeModel
{
    public int id_agreement_test_ranges { get; set; }
    public decimal min { get; set; }
    public decimal max { get; set; }
    public decimal percentage { get; set; }
}

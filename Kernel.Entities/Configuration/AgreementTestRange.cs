/*
 * Maps table tr_agreement_test_ranges: rows with a min, a max and a percentage, each belonging to
 * one AgreementTest through id_agreement_test.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_agreement_test_ranges")]
public class AgreementTestRange
{
    [Key] public int id_agreement_test_ranges { get; set; }
    public int id_agreement_test { get; set; }
    public decimal min { get; set; }
    public decimal max { get; set; }
    public decimal percentage { get; set; }
}

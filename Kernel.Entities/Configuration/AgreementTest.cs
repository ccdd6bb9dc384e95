/*
 * Maps table tr_agreement_tests: a priced exam or profile under one agreement, along with its list
 * of ranges.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_agreement_tests")]
public class AgreementTest
{
    [Key] public int id_agreement_test { get; set; }
    public int id_agreement { get; set; }
    /// <summary>
    /// id_exam and id_profile are both nullable; nothing in this class requires either one to be
    /// set.
    /// </summary>
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    /// <summary>
    /// ForeignKey names id_agreement_test on AgreementTestRange as the column that ties each range
    /// to this test.
    /// </summary>
    [ForeignKey("id_agreement_test")] public List<AgreementTestRange> AgreementTestRanges { get; set; }
    public decimal price { get; set; }
}

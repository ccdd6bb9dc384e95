/*
 * An entity keyed by id_agreement that ties a required company to a doctor, branch, commercial
 * line and financing method, each of which may be null, with a code, category, credit limit and
 * payment periodicity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

public class Agreement
{
    [Key] public int id_agreement { get; set; }
    public bool status { get; set; }
    public int? payment_periodicity { get; set; }
    public int? id_financing_methods { get; set; }
    [ForeignKey("id_financing_methods")] public FinancingMethods FinancingMethods { get; set; }
    /// <summary>
    /// ForeignKey on a collection names the column on AgreementTest, so each test row points back
    /// here through its own id_agreement.
    /// </summary>
    [ForeignKey("id_agreement")] public List<AgreementTest> AgreementTests { get; set; }
    public int id_company { get; set; }
    public int? id_doctor { get; set; }
    public int? id_branch { get; set; }
    public int? id_commercial_line { get; set; }
    public string code { get; set; }
    public decimal credit_limit { get; set; }
    public string category { get; set; }
    public int? id_user_authorize { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}

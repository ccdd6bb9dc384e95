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
    [ForeignKey("id_agreement")] public List<AgreementTest> AgreementTests { get; set; }
}

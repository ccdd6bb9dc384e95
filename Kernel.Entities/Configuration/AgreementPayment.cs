/*
 * Maps to tr_agreement_payments: each row records an amount against an agreement and agreement
 * period, with a reference, user and creation time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_agreement_payments")]
public class AgreementPayment
{
    [Key] public int id_agreement_payment { get; set; }
    public int id_agreement { get; set; }
    public int id_agreement_period { get; set; }
    public decimal amount { get; set; }
    public string reference { get; set; }
    public int id_user { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Entity for one period of an agreement, keyed by id_agreement_period and tied to its agreement
 * through id_agreement.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class AgreementPeriod
{
    [Key] public int id_agreement_period { get; set; }
    public int id_agreement { get; set; }
    public DateTime from { get; set; }
    /// <summary>
    /// Nullable, so a period can have a start without an end.
    /// </summary>
    public DateTime? to { get; set; }
    public bool? payment_required { get; set; }
    public DateTime? payment_at { get; set; }
}

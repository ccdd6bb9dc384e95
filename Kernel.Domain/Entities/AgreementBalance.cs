namespace Kernel.Domain.Entities;

/// <summary>
/// An agreement period as the company sees it: charges are the period's transactions, balance what remains after its payments.
/// </summary>
public class AgreementBalance
{
    public int id_agreement { get; set; }
    public int id_company { get; set; }
    public string code { get; set; }
    public int id_agreement_period { get; set; }
    public int number_period { get; set; }
    public DateTime from { get; set; }
    public DateTime? to { get; set; }
    public bool? payment_required { get; set; }
    public DateTime? payment_at { get; set; }
    public decimal charges { get; set; }
    public decimal payments { get; set; }
    public decimal balance { get; set; }
}

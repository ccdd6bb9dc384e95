/*
 * Shapes for agreement payments: a new payment that names its period by number rather than by id,
 * a stored payment row, and an agreement's balance with its pending periods.
 */
using Kernel.Domain.Entities;

namespace Kernel.Domain.DTO.Configuration.AgreementPayment;

public class CreateAgreementPaymentViewModel
{
    public int id_agreement { get; set; }
    public int number_period { get; set; }
    public decimal amount { get; set; }
    public string reference { get; set; }
    public int id_user { get; set; }
}

public class ListAgreementPayment
{
    public int id_agreement_payment { get; set; }
    public decimal amount { get; set; }
    public string reference { get; set; }
    public int id_user { get; set; }
    public DateTime created_at { get; set; }
}

public class ListAgreementByClient
{
    public int id_agreement { get; set; }
    public string code { get; set; }
    public bool status { get; set; }
    public decimal balance { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null unless whoever fills the object sets it.
    /// </summary>
    public List<AgreementBalance> pending_periods { get; set; }
}

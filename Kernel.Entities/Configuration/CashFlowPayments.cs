/*
 * Amount for one pay method within a CashFlow, linked by id_cash_flow.
 */
namespace Kernel.Entities.Configuration;

public class CashFlowPayments
{
    public int id_cash_flow_payments { get; set; }
    public int id_cash_flow { get; set; }
    public int id_pay_method { get; set; }
    public decimal amount { get; set; }
}

namespace Kernel.Entities.Configuration;

public class CashFlowPayments
{
    public int id_cash_flow_payments { get; set; }
}

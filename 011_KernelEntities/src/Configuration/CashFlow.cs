namespace Kernel.Entities.Configuration;

public class CashFlow
{
    public int id_cash_flow { get; set; }
}

namespace Kernel.Entities.Configuration;

public class GlobalCashFlow
{
    public int id_global_cash_flow { get; set; }
}

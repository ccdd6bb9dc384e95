namespace Kernel.Domain.DTO.Configuration.CashFlow;

/// <summary>Opens a branch's cash with amount, or closes it with the amount counted for each pay method.</summary>
public class CreateViewModel
{
    public int id_branch { get; set; }
    public bool is_closing { get; set; }
    public decimal amount { get; set; }
    public string comment { get; set; }
    public List<CashFlowPaymentView> payments { get; set; } = new();
}

public class CashFlowPaymentView
{
    public int id_pay_method { get; set; }
    public decimal amount { get; set; }
}

public class CreateViewModelGlobal
{
    public int id_branch { get; set; }
    public decimal amount { get; set; }
    public string comment { get; set; }
}

public class PrintCashClosingViewModel
{
    public int id_branch { get; set; }
    public DateTime date_ini { get; set; }
    public DateTime date_end { get; set; }
}

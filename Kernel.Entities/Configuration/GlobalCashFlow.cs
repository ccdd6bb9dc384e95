/*
 * Cash movement record per user and branch with amount, comment and creation time, without the
 * is_closing flag of CashFlow.
 */
namespace Kernel.Entities.Configuration;

public class GlobalCashFlow
{
    public int id_global_cash_flow { get; set; }
    public int id_user { get; set; }
    public int id_branch { get; set; }
    public decimal amount { get; set; }
    public string comment { get; set; }
    public DateTime created_at { get; set; }
}

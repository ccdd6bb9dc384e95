/*
 * Cash movement record per user and branch, with amount, comment, creation time and an is_closing
 * flag.
 */
namespace Kernel.Entities.Configuration;

public class CashFlow
{
    public int id_cash_flow { get; set; }
    public int id_user { get; set; }
    public int id_branch { get; set; }
    public bool is_closing { get; set; }
    public decimal amount { get; set; }
    public string comment { get; set; }
    public DateTime created_at { get; set; }
}

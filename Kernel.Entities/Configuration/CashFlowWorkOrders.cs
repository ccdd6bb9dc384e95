/*
 * Link row joining a CashFlow to a work order by their ids.
 */
namespace Kernel.Entities.Configuration;

public class CashFlowWorkOrders
{
    public int id_cash_flow_work_order { get; set; }
    public int id_cash_flow { get; set; }
    public int id_work_order { get; set; }
}

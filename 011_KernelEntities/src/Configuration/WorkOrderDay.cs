namespace Kernel.Entities.Configuration;

public class WorkOrderDay
{
    public int id_work_order_day { get; set; }
}

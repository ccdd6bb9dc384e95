namespace Kernel.Entities.Configuration;

public class WorkOrderDevolutions
{
    public int id_work_order_devolution { get; set; }
}

namespace Kernel.Entities.Configuration;

public class WorkOrderLogs
{
    public int id_wo_logs { get; set; }
}

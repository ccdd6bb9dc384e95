/*
 * Join row that links one doctor to one work order.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderDoctors
{
    public int id_work_order_doctor { get; set; }
    public int id_work_order { get; set; }
    public int id_doctor { get; set; }
}

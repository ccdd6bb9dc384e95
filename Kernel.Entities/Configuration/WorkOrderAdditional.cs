/*
 * Holds only its key, id_work_order_additional, and no other data.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderAdditional
{
    public int id_work_order_additional { get; set; }
}

/*
 * Holds only its key, id_print_work_order, and no other data.
 */
namespace Kernel.Entities.Configuration;

public class PrintTypeWorkOrder
{
    public int id_print_work_order { get; set; }
}

/*
 * Record of a cancellation on a work order, with a reason id, the user, comments and creation
 * time.
 */
namespace Kernel.Entities.Configuration;

public class CancellationsGlobales
{
    public int id_cancellation_global { get; set; }
    public int id_work_order { get; set; }
    public int id_return_reason { get; set; }
    public int id_user { get; set; }
    public string comments { get; set; }
    public DateTime created_at { get; set; }
}

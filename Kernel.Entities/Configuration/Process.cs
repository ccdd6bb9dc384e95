/*
 * Named process with an enable_reception flag and a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class Process
{
    public int id_process { get; set; }
    public string name { get; set; }
    public bool enable_reception { get; set; }
    public DateTime? deleted_at { get; set; }
}

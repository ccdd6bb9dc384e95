/*
 * Named cancellation reason entry with a nullable deleted_at timestamp.
 */
namespace Kernel.Entities.Configuration;

public class CancellationReazonSample
{
    public int id_cancellation_reazon_sample { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

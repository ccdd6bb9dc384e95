/*
 * Link row pairing id_sampling with id_sampling_items.
 */
namespace Kernel.Entities.Configuration;

public class PackageSamplingItems
{
    public int id_sampling { get; set; }
    public int id_sampling_items { get; set; }
}

/*
 * Sample type catalog entry with a name and deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class TypeSamples
{
    public int id_mic_type_sample { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Bacterium catalog entry with a name, an optional Morphology and deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Bacterium
{
    public int id_mic_bacterium { get; set; }
    public string name { get; set; }
    public int? id_mic_morphology { get; set; }
    public DateTime? deleted_at { get; set; }
}

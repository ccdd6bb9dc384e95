/*
 * Morphology catalog entry, referenced by Bacterium, with deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Morphology
{
    public int id_mic_morphology { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

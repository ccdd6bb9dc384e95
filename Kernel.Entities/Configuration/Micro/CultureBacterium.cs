/*
 * Link row joining a Culture to a Bacterium.
 */
namespace Kernel.Entities.Configuration.Micro;

public class CultureBacterium
{
    public int id_mic_culture_bacterium { get; set; }
    public int id_mic_culture { get; set; }
    public int id_mic_bacterium { get; set; }
}

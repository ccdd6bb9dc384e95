/*
 * Link row joining a Bacterium to an Antibiogram by their ids.
 */
namespace Kernel.Entities.Configuration.Micro;

public class BacteriumAntibiogram
{
    public int id_mic_bacterium_antibiogram { get; set; }
    public int id_mic_bacterium { get; set; }
    public int id_mic_antibiogram { get; set; }
}

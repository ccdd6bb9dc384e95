/*
 * Link row joining an Antibiogram to an Antibiotic by their ids.
 */
namespace Kernel.Entities.Configuration.Micro;

public class AntibiogramAntibiotic
{
    public int id_mic_antibiogram_antibiotic { get; set; }
    public int id_mic_antibiogram { get; set; }
    public int id_mic_antibiotic { get; set; }
}

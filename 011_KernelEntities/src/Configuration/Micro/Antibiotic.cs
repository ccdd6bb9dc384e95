namespace Kernel.Entities.Configuration.Micro;

public class Antibiotic
{
    public int id_mic_antibiotic { get; set; }
}

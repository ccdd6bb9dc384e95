namespace Kernel.Entities.Configuration.Micro;

public class BacteriumAntibiogram
{
    public int id_mic_bacterium_antibiogram { get; set; }
}

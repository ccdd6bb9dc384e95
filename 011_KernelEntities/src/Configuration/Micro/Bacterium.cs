namespace Kernel.Entities.Configuration.Micro;

public class Bacterium
{
    public int id_mic_bacterium { get; set; }
}

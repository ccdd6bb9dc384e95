namespace Kernel.Entities.Configuration.Micro;

public class Morphology
{
    public int id_mic_morphology { get; set; }
}

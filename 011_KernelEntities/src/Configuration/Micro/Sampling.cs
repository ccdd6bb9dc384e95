namespace Kernel.Entities.Configuration.Micro;

public class Sampling
{
    public int id_mic_sampling { get; set; }
}

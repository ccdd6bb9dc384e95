namespace Kernel.Entities.Configuration.Micro;

public class Sites
{
    public int id_mic_site { get; set; }
}

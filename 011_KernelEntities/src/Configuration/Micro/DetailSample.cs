namespace Kernel.Entities.Configuration.Micro;

public class DetailSample
{
    public int id_mic_detail_sample { get; set; }
}

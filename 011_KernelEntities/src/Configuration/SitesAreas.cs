namespace Kernel.Entities.Configuration;

public class SitesAreas
{
    public int id_mic_site_area { get; set; }
}

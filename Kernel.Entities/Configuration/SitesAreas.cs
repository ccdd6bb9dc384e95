/*
 * Named area that belongs to the site given by id_mic_site, with a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class SitesAreas
{
    public int id_mic_site_area { get; set; }
    public int id_mic_site { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * One sample within a Sampling, with its type, an optional site area and Thermometer, an optional
 * temperature and a description.
 */
namespace Kernel.Entities.Configuration.Micro;

public class DetailSample
{
    public int id_mic_detail_sample { get; set; }
    public int id_mic_sampling { get; set; }
    public int id_mic_type_sample { get; set; }
    public int? id_mic_site_area { get; set; }
    public int? id_thermometer { get; set; }
    public decimal? temperature { get; set; }
    public string description { get; set; }
}

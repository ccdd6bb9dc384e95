/*
 * Sampling event for a QuoterDeterminations record, with an optional site and date, observations
 * and a firm string.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Sampling
{
    public int id_mic_sampling { get; set; }
    public int id_quoter_determination { get; set; }
    public int? id_mic_site { get; set; }
    public DateTime? date { get; set; }
    public string observations { get; set; }
    public string firm { get; set; }
}

/*
 * Count of one TypeSamples entry under a QuoterDeterminations record.
 */
namespace Kernel.Entities.Configuration.Micro;

public class QuoterTypeSamples
{
    public int id_quoter_type_samples { get; set; }
    public int id_quoter_determination { get; set; }
    public int id_mic_type_sample { get; set; }
    public int quantity { get; set; }
}

/*
 * Culture catalog entry with a name and deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Culture
{
    public int id_mic_culture { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Antibiotic catalog entry with a name and deleted_at.
 */
namespace Kernel.Entities.Configuration.Micro;

public class Antibiotic
{
    public int id_mic_antibiotic { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

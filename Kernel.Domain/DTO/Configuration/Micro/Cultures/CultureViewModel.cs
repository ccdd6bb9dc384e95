/*
 * Holds a culture with the ids of its bacteria, starting empty.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Cultures;

public class CultureViewModel
{
    public int id_mic_culture { get; set; }
    public string name { get; set; }
    public List<int> bacteria { get; set; } = new();
}

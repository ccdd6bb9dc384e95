/*
 * Holds a bacterium with an optional morphology and the ids of its antibiograms, which start
 * empty.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Bacteriums;

public class BacteriumViewModel
{
    public int id_mic_bacterium { get; set; }
    public string name { get; set; }
    public int? id_mic_morphology { get; set; }
    public List<int> antibiograms { get; set; } = new();
}

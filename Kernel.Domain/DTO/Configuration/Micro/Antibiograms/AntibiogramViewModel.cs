/*
 * Holds an antibiogram with the ids of its antibiotics, which start as an empty list.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Antibiograms;

public class AntibiogramViewModel
{
    public int id_mic_antibiogram { get; set; }
    public string name { get; set; }
    public List<int> antibiotics { get; set; } = new();
}

/*
 * Holds one morphology row: id_mic_morphology and its name.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Morphologys;

public class MorphologyViewModel
{
    public int id_mic_morphology { get; set; }
    public string name { get; set; }
}

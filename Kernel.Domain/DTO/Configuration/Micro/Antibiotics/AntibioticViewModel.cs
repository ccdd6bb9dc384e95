/*
 * Holds one antibiotic row with its key id_mic_antibiotic and name.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Antibiotics;

public class AntibioticViewModel
{
    public int id_mic_antibiotic { get; set; }
    public string name { get; set; }
}

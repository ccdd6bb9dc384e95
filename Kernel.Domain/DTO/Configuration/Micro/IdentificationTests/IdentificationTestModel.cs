/*
 * Holds one identification test row: its key and its name.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.IdentificationTests;

public class IdentificationTestModel
{
    public int id_mic_identification_test { get; set; }
    public string name { get; set; }
}

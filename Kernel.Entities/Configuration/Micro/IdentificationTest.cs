/*
 * Identification test catalog row with a name.
 */
namespace Kernel.Entities.Configuration.Micro;

public class IdentificationTest
{
    public int id_mic_identification_test { get; set; }
    public string name { get; set; }
}

/*
 * Pairs a loinc string with a map_to string.
 */
namespace Kernel.Entities.Configuration;

public class Mapto
{
    public string loinc { get; set; }
    public string map_to { get; set; }
}

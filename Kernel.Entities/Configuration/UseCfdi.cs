/*
 * Coded UseCfdi entry with a name and two flags, physical_person and moral_person.
 */
namespace Kernel.Entities.Configuration;

public class UseCfdi
{
    public int id_use_cfdi { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public bool physical_person { get; set; }
    public bool moral_person { get; set; }
}

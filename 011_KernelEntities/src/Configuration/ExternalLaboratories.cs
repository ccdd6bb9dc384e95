namespace Kernel.Entities.Configuration;

public class ExternalLaboratories
{
    public int id_external_laboratory { get; set; }
    public string name { get; set; }
}

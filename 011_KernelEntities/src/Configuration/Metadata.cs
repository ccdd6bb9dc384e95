namespace Kernel.Entities.Configuration;

public class Metadata
{
    public int id_metadata { get; set; }
}

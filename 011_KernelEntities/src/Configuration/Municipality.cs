namespace Kernel.Entities.Configuration;

public class Municipality
{
    public int id_municipality { get; set; }
}

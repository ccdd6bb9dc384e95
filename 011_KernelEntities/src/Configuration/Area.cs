namespace Kernel.Entities.Configuration;

public class Area
{
    public int id_area { get; set; }
}

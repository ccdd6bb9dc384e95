namespace Kernel.Entities.Configuration;

public class Unit
{
    public int id_unit { get; set; }
}

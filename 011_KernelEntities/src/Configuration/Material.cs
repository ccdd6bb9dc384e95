namespace Kernel.Entities.Configuration;

public class Material
{
    public int id_material { get; set; }
}

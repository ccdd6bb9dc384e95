namespace Kernel.Entities.Configuration;

public class Brand
{
    public int id_brand { get; set; }
}

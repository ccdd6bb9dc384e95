namespace Kernel.Entities.Configuration;

public class CommonDiscount
{
    public int id_common_discount { get; set; }
}

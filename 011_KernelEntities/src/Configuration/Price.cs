namespace Kernel.Entities.Configuration;

public class Price
{
    public int id_price { get; set; }
}

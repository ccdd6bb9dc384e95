namespace Kernel.Entities.Configuration;

public class Price
{
    public int id_price { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal price { get; set; }
    public DateTime created_at { get; set; }
}

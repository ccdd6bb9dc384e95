namespace Kernel.Entities.Configuration;

public class Price
{
    public int id_price { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public int id_commercial_line { get; set; }
    public decimal price { get; set; }
}

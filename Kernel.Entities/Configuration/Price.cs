/*
 * Price of an exam or a profile (either id may be null) under one rate, with an optional delivery
 * time and membership price.
 */
namespace Kernel.Entities.Configuration;

public class Price
{
    public int id_price { get; set; }
    public int id_rate { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal price { get; set; }
    public int? delivery_time { get; set; }
    public DateTime? deleted_at { get; set; }
    public decimal? membership_price { get; set; }
    public DateTime created_at { get; set; }
}

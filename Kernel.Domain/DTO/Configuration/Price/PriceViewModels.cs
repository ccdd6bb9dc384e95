/*
 * Price shapes within a rate. A price points to either an exam or a profile through two nullable
 * ids, and delivery_time and membership_price are optional. PriceViewModel extends
 * ExamPriceViewModel with the rate and the delivery time.
 */
namespace Kernel.Domain.DTO.Configuration.Price;

public class CreateViewModel
{
    public int id_rate { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal price { get; set; }
    public int? delivery_time { get; set; }
    public decimal? membership_price { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_price { get; set; }
}

public class PriceViewModel : ExamPriceViewModel
{
    public int id_rate { get; set; }
    public int? delivery_time { get; set; }
}

public class PriceDashboardViewModel : ExamPriceViewModel
{
}

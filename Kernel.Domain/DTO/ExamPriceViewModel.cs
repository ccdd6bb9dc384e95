namespace Kernel.Domain.DTO;

/// <summary>
/// An exam or profile with its price in a rate (null when the rate has none).
/// </summary>
public class ExamPriceViewModel
{
    public int? id_price { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public decimal? price { get; set; }
}

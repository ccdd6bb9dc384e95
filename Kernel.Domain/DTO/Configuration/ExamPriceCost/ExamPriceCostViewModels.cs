namespace Kernel.Domain.DTO.Configuration.ExamPriceCost;

public class CreateUpdateExamPriceCostViewModel
{
    public int id_rate { get; set; }
    public int id_exam { get; set; }
    public decimal price { get; set; }
}

/// <summary>
/// An exam's price in a rate, its production cost and the profit between them.
/// </summary>
public class ExamPriceCostViewModel : ExamPriceViewModel
{
    public decimal cost { get; set; }
    public decimal? profit { get; set; }
}

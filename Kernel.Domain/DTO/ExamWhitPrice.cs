using Kernel.Domain.DTO.Configuration.Exams;

namespace Kernel.Domain.DTO;

/// <summary>An exam priced for a sale: the price comes from the rate named by id_rate.</summary>
public class ExamWhitPrice : ExamViewModel
{
    public int id_rate { get; set; }
    public decimal price { get; set; }
    public bool has_price { get; set; }
}

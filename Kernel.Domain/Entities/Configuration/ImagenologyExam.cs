namespace Kernel.Domain.Entities.Configuration;

/// <summary>An exam of a work order with its imaging result, if captured.</summary>
public class ImagenologyExam
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string result { get; set; }
    public DateTime? released_at { get; set; }
}

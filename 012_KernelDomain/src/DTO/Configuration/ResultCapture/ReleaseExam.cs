namespace Kernel.Domain.DTO.Configuration.ResultCapture;

public class ReleaseExam
{
    public int id_work_order_exam { get; set; }
}

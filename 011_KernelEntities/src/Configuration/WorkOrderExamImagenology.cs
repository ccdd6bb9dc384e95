namespace Kernel.Entities.Configuration;

public class WorkOrderExamImagenology
{
    public int id_work_order_exam_imagenology { get; set; }
}

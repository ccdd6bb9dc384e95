/*
 * Holds only its key, id_work_order_exam_result_image, and no other data.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderExamResultsImage
{
    public int id_work_order_exam_result_image { get; set; }
}

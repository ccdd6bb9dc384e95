/*
 * Result of one work order exam under an exam method and an app code method, optionally for a
 * bacterium.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderExamResult
{
    public int id_work_order_exam_result { get; set; }
    public int id_exam { get; set; }
    public int id_exam_method { get; set; }
    public int id_app_code_method { get; set; }
    public int id_work_order_exam { get; set; }
    public int? id_mic_bacterium { get; set; }
}

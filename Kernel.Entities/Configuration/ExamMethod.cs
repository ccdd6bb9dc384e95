/*
 * Method entry for an exam, with nullable app code method and method ids and an active flag.
 */
namespace Kernel.Entities.Configuration;

public class ExamMethod
{
    public int id_exam_method { get; set; }
    public int id_exam { get; set; }
    public int? id_app_code_method { get; set; }
    public int? id_method { get; set; }
    public bool is_active { get; set; }
}

/*
 * Declares only its id_exam_text_alert property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class ExamTextAlert
{
    public int id_exam_text_alert { get; set; }
}

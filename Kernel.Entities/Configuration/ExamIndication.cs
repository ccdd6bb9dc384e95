/*
 * Named indication entry with a nullable deleted_at timestamp.
 */
namespace Kernel.Entities.Configuration;

public class ExamIndication
{
    public int id_exam_indication { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

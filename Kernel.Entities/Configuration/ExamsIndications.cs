/*
 * Link row pairing an exam with an ExamIndication.
 */
namespace Kernel.Entities.Configuration;

public class ExamsIndications
{
    public int id_exam { get; set; }
    public int id_exam_indication { get; set; }
}

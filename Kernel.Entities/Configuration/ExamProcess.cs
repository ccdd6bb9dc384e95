/*
 * Link row joining an exam to a process id.
 */
namespace Kernel.Entities.Configuration;

public class ExamProcess
{
    public int id_exam_process { get; set; }
    public int id_exam { get; set; }
    public int id_process { get; set; }
}

namespace Kernel.Entities.Configuration;

public class ExamProcess
{
    public int id_exam_process { get; set; }
}

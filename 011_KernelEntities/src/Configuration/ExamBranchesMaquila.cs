namespace Kernel.Entities.Configuration;

public class ExamBranchesMaquila
{
    public int id_exams_branches_maquila { get; set; }
}

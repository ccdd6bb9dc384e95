/*
 * Pairs a source branch, id_branch, with a destination branch for one exam.
 */
namespace Kernel.Entities.Configuration;

public class ExamBranchesMaquila
{
    public int id_exams_branches_maquila { get; set; }
    public int id_branch { get; set; }
    public int id_branch_destination { get; set; }
    public int id_exam { get; set; }
}

namespace Kernel.Domain.DTO.Configuration.ExamBranchesMaquila;

/// <summary>The exams id_branch sends to id_branch_destination: the list replaces the earlier one for that pair.</summary>
public class CreateViewModel
{
    public int id_branch { get; set; }
    public int id_branch_destination { get; set; }
    public List<int> id_exams { get; set; }
}

public class ListExamsBranches
{
    public int id_exam { get; set; }
    public int id_branch_destination { get; set; }
    public string branch_destination { get; set; }
}

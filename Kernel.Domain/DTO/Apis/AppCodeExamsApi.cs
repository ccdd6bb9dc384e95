/*
 * Carries a machine model id with a list of codes; the derived shape adds exam ids.
 */
namespace Kernel.Domain.DTO.Apis;

public class ModelViewByAppCode
{
    public int id_machine_model { get; set; }
    public List<string> codes { get; set; }
}

public class ListToExamByAppCodes : ModelViewByAppCode
{
    public List<int> id_exams { get; set; }
}

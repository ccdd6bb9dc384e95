namespace Kernel.Entities.Configuration;

public class Exam
{
    public int id_exam { get; set; }
    public bool is_simple { get; set; }
    public string name { get; set; }
    public int? id_section { get; set; }
}

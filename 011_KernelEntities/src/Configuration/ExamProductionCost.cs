namespace Kernel.Entities.Configuration;

public class ExamProductionCost
{
    public int id_exam_production_cost { get; set; }
}

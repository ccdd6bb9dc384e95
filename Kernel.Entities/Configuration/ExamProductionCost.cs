/*
 * Cost line for an exam: a concept string and a decimal cost, with deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class ExamProductionCost
{
    public int id_exam_production_cost { get; set; }
    public int id_exam { get; set; }
    public string concept { get; set; }
    public decimal cost { get; set; }
    public DateTime? deleted_at { get; set; }
}

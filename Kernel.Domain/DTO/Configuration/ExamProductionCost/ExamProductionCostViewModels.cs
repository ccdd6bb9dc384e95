/*
 * Models a cost concept of an exam; concept is [Required] for model validation, and the update and
 * view models add only the key.
 */
using System.ComponentModel.DataAnnotations;

namespace Kernel.Domain.DTO.Configuration.ExamProductionCost;

public class CreateViewModel
{
    public int id_exam { get; set; }
    [Required] public string concept { get; set; }
    public decimal cost { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_exam_production_cost { get; set; }
}

public class ExamProductionCostViewModel : UpdateViewModel
{
}

namespace Kernel.Entities.Configuration;

public class ExamMethodMachineModel
{
    public int id_exam_method_machine_model { get; set; }
}

/*
 * Link row joining an ExamMethod to a machine model.
 */
namespace Kernel.Entities.Configuration;

public class ExamMethodMachineModel
{
    public int id_exam_method_machine_model { get; set; }
    public int id_exam_method { get; set; }
    public int id_machine_model { get; set; }
}

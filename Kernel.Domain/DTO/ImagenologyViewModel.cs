/*
 * An order's id, nim and patient with its imaging exams, typed directly as the entity class.
 */
namespace Kernel.Domain.DTO;

public class ImagenologyViewModel
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int id_patient { get; set; }
    public List<Entities.Configuration.ImagenologyExam> exams { get; set; }
}

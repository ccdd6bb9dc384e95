/*
 * Links an exam to a method and an id_app_code_method, with the update model adding its key and
 * the view adding status and names; AppCodeMethodView joins an exam method to a machine model.
 */
namespace Kernel.Domain.DTO.Configuration.ExamMethods;

public class CreateViewModel
{
    public int id_exam { get; set; }
    /// <summary>
    /// Both links are nullable, so either may be left unset.
    /// </summary>
    public int? id_method { get; set; }
    public int? id_app_code_method { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_exam_method { get; set; }
}

public class ExamMethodViewModel : UpdateViewModel
{
    public bool is_active { get; set; }
    public string exam { get; set; }
    public string method { get; set; }
}

/// <summary>
/// An exam method run on a machine model.
/// </summary>
public class AppCodeMethodView
{
    public int id_exam_method_machine_model { get; set; }
    public int id_exam_method { get; set; }
    public int id_machine_model { get; set; }
}

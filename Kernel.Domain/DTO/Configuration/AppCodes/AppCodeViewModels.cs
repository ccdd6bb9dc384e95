/*
 * Shapes for analyzer app codes: a code per machine model and analyte, and a listing that adds
 * brand, model and analyte names. There is also an update that carries only the id and the new
 * code text, and an exam-and-model query whose result rows add analyte and code.
 */
namespace Kernel.Domain.DTO.Configuration.AppCodes;

/// <summary>An analyzer model's code for an analyte; id_method, when given, becomes the code's active method.</summary>
public class AppCodeView
{
    public int id_app_code { get; set; }
    public int id_machine_model { get; set; }
    public int id_info_analyte { get; set; }
    public string code { get; set; }
    public int? id_method { get; set; }
}

public class AppCodeListView : AppCodeView
{
    public string brand { get; set; }
    public string model { get; set; }
    public string analyte { get; set; }
}

public class UpdateAppCodeView
{
    public int id_app_code { get; set; }
    public string code { get; set; }
}

public class GetListAppCodes
{
    public int id_exam { get; set; }
    public int id_machine_model { get; set; }
}

public class ListAppCodesExams : GetListAppCodes
{
    public int id_info_analyte { get; set; }
    public string analyte { get; set; }
    public string code { get; set; }
}

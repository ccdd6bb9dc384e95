/*
 * A flat row linking one app code, its machine model and its analyte to a method, with the
 * method's name and an is_active flag.
 */
namespace Kernel.Domain.DTO.Configuration.AppCodeMethods;

public class AppCodeMethodView
{
    public int id_app_code_method { get; set; }
    public int id_app_code { get; set; }
    public string code { get; set; }
    public int id_machine_model { get; set; }
    public int id_info_analyte { get; set; }
    public int id_method { get; set; }
    public string method { get; set; }
    public bool is_active { get; set; }
}

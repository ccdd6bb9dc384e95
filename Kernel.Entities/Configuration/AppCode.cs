/*
 * Code string assigned to an InfoAnalyte for a given machine model, with deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class AppCode
{
    public int id_app_code { get; set; }
    public int id_machine_model { get; set; }
    public int id_info_analyte { get; set; }
    public string code { get; set; }
    public DateTime? deleted_at { get; set; }
}

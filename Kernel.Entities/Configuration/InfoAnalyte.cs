/*
 * Analyte information entry with a name, a characteristic flag and deleted_at; Analyte and AppCode
 * refer to it.
 */
namespace Kernel.Entities.Configuration;

public class InfoAnalyte
{
    public int id_info_analyte { get; set; }
    public string name { get; set; }
    public bool is_characteristic { get; set; }
    public DateTime? deleted_at { get; set; }
}

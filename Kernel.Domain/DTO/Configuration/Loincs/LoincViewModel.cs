/*
 * Holds one LOINC row: its number, long common name, long_common_name_es and map_to.
 */
namespace Kernel.Domain.DTO.Configuration.Loincs;

public class LoincViewModel
{
    public string loinc_num { get; set; }
    public string long_common_name { get; set; }
    public string long_common_name_es { get; set; }
    public string map_to { get; set; }
}

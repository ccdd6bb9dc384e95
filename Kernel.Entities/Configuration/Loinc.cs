/*
 * Pairs loinc_num with its long_common_name string.
 */
namespace Kernel.Entities.Configuration;

public class Loinc
{
    public string loinc_num { get; set; }
    public string long_common_name { get; set; }
}

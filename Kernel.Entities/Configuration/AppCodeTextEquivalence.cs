/*
 * Pair of texts, text_from and text_to, defined for one AppCode.
 */
namespace Kernel.Entities.Configuration;

public class AppCodeTextEquivalence
{
    public int id_app_code_text_equivalences { get; set; }
    public int id_app_code { get; set; }
    public string text_from { get; set; }
    public string text_to { get; set; }
}

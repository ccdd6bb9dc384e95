/*
 * Text entry of one precoded text type, with an int order and a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class PrecodedText
{
    public int id_precoded_text { get; set; }
    public int id_type_precoded_text { get; set; }
    public string text { get; set; }
    public int order { get; set; }
    public DateTime? deleted_at { get; set; }
}

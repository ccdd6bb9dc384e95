/*
 * Named type that PrecodedText rows refer to by id_type_precoded_text.
 */
namespace Kernel.Entities.Configuration;

public class TypePrecodedText
{
    public int id_type_precoded_text { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Transport type that PreparationTypeTransport rows refer to by id.
 */
namespace Kernel.Entities.Configuration;

public class TypeTransport
{
    public int id_type_transport { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Named preparation that belongs to one transport type through id_type_transport.
 */
namespace Kernel.Entities.Configuration;

public class PreparationTypeTransport
{
    public int id_preparation_type_transport { get; set; }
    public int id_type_transport { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

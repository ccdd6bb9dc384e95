/*
 * A transport as an id and a name.
 */
namespace Kernel.Domain.DTO.Configuration.Transports;

public class TransportView
{
    public int id_transport { get; set; }
    public string name { get; set; }
}

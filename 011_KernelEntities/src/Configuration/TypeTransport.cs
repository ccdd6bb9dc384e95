namespace Kernel.Entities.Configuration;

public class TypeTransport
{
    public int id_type_transport { get; set; }
}

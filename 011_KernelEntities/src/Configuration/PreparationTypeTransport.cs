namespace Kernel.Entities.Configuration;

public class PreparationTypeTransport
{
    public int id_preparation_type_transport { get; set; }
}

/*
 * Preparations for a transport type: each names its id_type_transport, and the update and view
 * types add id_preparation_type_transport.
 */
namespace Kernel.Domain.DTO.Configuration.PreparationTypeTransports;

public class CreateViewModel
{
    public int id_type_transport { get; set; }
    public string name { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_preparation_type_transport { get; set; }
}

public class PreparationTypeTransportViewModel : UpdateViewModel { }

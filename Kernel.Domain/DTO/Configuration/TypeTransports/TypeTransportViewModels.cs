/*
 * Transport type shapes, with UpdateViewModel reusing the read type, plus a separate row holding a
 * preparation's id and name.
 */
namespace Kernel.Domain.DTO.Configuration.TypeTransports;

public class CreateViewModel
{
    public string name { get; set; }
}

public class TypeTransportViewModel : CreateViewModel
{
    public int id_type_transport { get; set; }
}

public class UpdateViewModel : TypeTransportViewModel { }

public class PreparationsTypeTransportViewModel
{
    public int id_preparation_type_transport { get; set; }
    public string name { get; set; }
}

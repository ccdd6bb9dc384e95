/*
 * A commercial line's Dalvetix id and name; the update shape adds nothing to it.
 */
namespace Kernel.Domain.DTO.Apis.CommercialLineApi;

public class CreateViewModelApi
{
    public int id_dalvetix_commercial_line { get; set; }
    public string name { get; set; }
}

public class UpdateViewModelApi : CreateViewModelApi
{
}

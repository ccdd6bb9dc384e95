/*
 * A municipality, tied to its state through id_state.
 */
namespace Kernel.Domain.DTO.Configuration.Municipality;

public class MunicipalityViewModel
{
    public int id_municipality { get; set; }
    public int id_state { get; set; }
    public string name { get; set; }
}

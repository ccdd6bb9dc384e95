/*
 * A rate type as an id and a name.
 */
namespace Kernel.Domain.DTO.Configuration.TypeRates;

public class TypeRateViewModel
{
    public int id_type_rate { get; set; }
    public string name { get; set; }
}

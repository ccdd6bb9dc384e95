/*
 * Rate type catalogue that Rate rows refer to by id_type_rate.
 */
namespace Kernel.Entities.Configuration;

public class TypeRates
{
    public int id_type_rate { get; set; }
    public string name { get; set; }
}

/*
 * Holds one financing method row: id_financing_methods and its name.
 */
namespace Kernel.Domain.DTO.Configuration.FinancingMethods;

public class FinancingMethodsViewModel
{
    public int id_financing_methods { get; set; }
    public string name { get; set; }
}

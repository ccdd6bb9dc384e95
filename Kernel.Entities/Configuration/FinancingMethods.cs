/*
 * Financing method catalog row with a name.
 */
namespace Kernel.Entities.Configuration;

public class FinancingMethods
{
    public int id_financing_methods { get; set; }
    public string name { get; set; }
}

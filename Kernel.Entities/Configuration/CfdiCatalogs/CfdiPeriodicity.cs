/*
 * Periodicity catalog row with a code and a name, referenced by CfdiMonths.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiPeriodicity
{
    public int id_periodicity { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

/*
 * Month catalog row with a code and name, optionally tied to a CfdiPeriodicity.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiMonths
{
    public int id_month { get; set; }
    public int? id_periodicity { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

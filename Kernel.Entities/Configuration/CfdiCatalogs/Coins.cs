/*
 * Catalog row with a code and a name, referenced from Invoices through id_coin.
 */
namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class Coins
{
    public int id_coin { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class Coins
{
    public int id_coin { get; set; }
}

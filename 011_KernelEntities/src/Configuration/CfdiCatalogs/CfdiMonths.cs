namespace Kernel.Entities.Configuration.CfdiCatalogs;

public class CfdiMonths
{
    public int id_month { get; set; }
}

namespace Kernel.Entities.Configuration;

public class Invoices
{
    public int id_invoice { get; set; }
}

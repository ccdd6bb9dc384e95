namespace Kernel.Entities.Configuration;

public class PayMethod
{
    public int id_pay_method { get; set; }
}

namespace Kernel.Entities.Configuration;

public class CommonDiscountTest
{
    public int id_common_discount_test { get; set; }
}

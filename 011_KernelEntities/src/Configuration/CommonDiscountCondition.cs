namespace Kernel.Entities.Configuration;

public class CommonDiscountCondition
{
    public int id_common_discount_condition { get; set; }
}

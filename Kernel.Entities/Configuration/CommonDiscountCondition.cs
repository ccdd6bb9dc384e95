/*
 * Optional gender and age bounds attached to a CommonDiscount; each bound is nullable.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountCondition
{
    public int id_common_discount_condition { get; set; }
    public int id_common_discount { get; set; }
    public int? id_gender { get; set; }
    public int? min_age { get; set; }
    public int? max_age { get; set; }
}

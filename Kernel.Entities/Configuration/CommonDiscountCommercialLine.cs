/*
 * Link row scoping a CommonDiscount to a commercial line.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountCommercialLine
{
    public int id_common_discount { get; set; }
    public int id_commercial_line { get; set; }
}

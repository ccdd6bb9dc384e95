/*
 * Link row pairing a CommonDiscount with a section id.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountSection
{
    public int id_common_discount { get; set; }
    public int id_section { get; set; }
}

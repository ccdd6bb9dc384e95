/*
 * Link row pairing a CommonDiscount with an exam id.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountExamExclude
{
    public int id_common_discount { get; set; }
    public int id_exam { get; set; }
}

/*
 * Per-test percentage within a CommonDiscount, where the test is named by nullable exam or profile
 * ids.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountTest
{
    public int id_common_discount_test { get; set; }
    public int id_common_discount { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal percentage { get; set; }
}

/*
 * Declares only its id_common_discount_test_curve property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountTestCurve
{
    public int id_common_discount_test_curve { get; set; }
}

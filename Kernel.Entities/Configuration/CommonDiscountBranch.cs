/*
 * Link row scoping a CommonDiscount to a branch.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscountBranch
{
    public int id_common_discount { get; set; }
    public int id_branch { get; set; }
}

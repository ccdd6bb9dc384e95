/*
 * Discount code in tr_special_discounts with a decimal percentage, a reason and an optional
 * expiry; it records who created it, and optionally who authorized it and when, the work order it
 * went to, and who applied it and when.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_special_discounts")]
public class SpecialDiscount
{
    [Key] public int id_special_discount { get; set; }
    public string code { get; set; }
    public decimal percentage { get; set; }
    public string reason { get; set; }
    public DateTime? valid_until { get; set; }
    public int id_user { get; set; }
    public int? id_user_authorized { get; set; }
    public DateTime? authorized_at { get; set; }
    public int? id_work_order { get; set; }
    public int? id_user_applied { get; set; }
    public DateTime? applied_at { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}

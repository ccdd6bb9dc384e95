/*
 * Discount definition with general and membership percentages, a date range, an authorization
 * state, and the creating and authorizing users.
 */
namespace Kernel.Entities.Configuration;

public class CommonDiscount
{
    public int id_common_discount { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public decimal percentage { get; set; }
    /// <summary>
    /// A separate decimal from percentage; this class does not choose which of the two applies.
    /// </summary>
    public decimal membership_percentage { get; set; }
    public DateTime date_from { get; set; }
    public DateTime date_to { get; set; }
    public bool is_authorized { get; set; }
    public int id_user_created { get; set; }
    /// <summary>
    /// Nullable while id_user_created is not, so an entry can be stored with no authorizing user.
    /// </summary>
    public int? id_user_authorized { get; set; }
    public DateTime? deleted_at { get; set; }
}

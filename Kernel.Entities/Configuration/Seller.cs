/*
 * Seller with name, email and phone, keyed by id_seller, with a deletion time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Seller
{
    [Key] public int id_seller { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Brand catalog entry with a name, an optional second brand id and deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class Brand
{
    public int id_brand { get; set; }
    public int? id_dalvetix_brand { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

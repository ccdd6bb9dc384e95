/*
 * Named area record with a nullable deleted_at timestamp.
 */
namespace Kernel.Entities.Configuration;

public class Area
{
    public int id_area { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * Material catalog entry with a name and deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class Material
{
    public int id_material { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

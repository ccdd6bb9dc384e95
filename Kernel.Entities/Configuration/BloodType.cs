/*
 * Catalog entry holding a blood type id and its name.
 */
namespace Kernel.Entities.Configuration;

public class BloodType
{
    public int id_blood_type { get; set; }
    public string name { get; set; }
}

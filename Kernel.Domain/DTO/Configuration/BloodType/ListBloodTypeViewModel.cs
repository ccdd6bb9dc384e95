/*
 * A blood type's id and name, used as a list row.
 */
namespace Kernel.Domain.DTO.Configuration.BloodType;

public class ListBloodTypeViewModel
{
    public int id_blood_type { get; set; }
    public string name { get; set; }
}

/*
 * Declares only its id_departament_specimen property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class DepartamentSpecimen
{
    public int id_departament_specimen { get; set; }
}

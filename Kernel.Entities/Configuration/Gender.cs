/*
 * Declares only its id_gender property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class Gender
{
    public int id_gender { get; set; }
}

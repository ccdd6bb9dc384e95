/*
 * Named Departament record with a nullable deleted_at timestamp.
 */
namespace Kernel.Entities.Configuration;

public class Departament
{
    public int id_departament { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

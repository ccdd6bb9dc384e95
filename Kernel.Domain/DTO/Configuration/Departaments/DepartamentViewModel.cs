/*
 * Holds one departament row: its key id_departament and its name.
 */
namespace Kernel.Domain.DTO.Configuration.Departaments;

public class DepartamentViewModel
{
    public int id_departament { get; set; }
    public string name { get; set; }
}

namespace Kernel.Entities.Configuration;

public class Departament
{
    public int id_departament { get; set; }
}

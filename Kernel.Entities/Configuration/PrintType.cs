/*
 * Print type catalogue with an id and a name.
 */
namespace Kernel.Entities.Configuration;

public class PrintType
{
    public int id_print_type { get; set; }
    public string name { get; set; }
}

/*
 * A print type as an id and a name.
 */
namespace Kernel.Domain.DTO.Configuration.PrintType;

public class PrintTypeViewModel
{
    public int id_print_type { get; set; }
    public string name { get; set; }
}

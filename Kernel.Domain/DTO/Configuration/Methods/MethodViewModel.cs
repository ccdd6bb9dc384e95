/*
 * Holds one method row, its key id_method and its name.
 */
namespace Kernel.Domain.DTO.Configuration.Methods;

public class MethodViewModel
{
    public int id_method { get; set; }
    public string name { get; set; }
}

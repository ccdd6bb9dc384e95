/*
 * An area's id and name, used as a plain list row.
 */
namespace Kernel.Domain.DTO.Configuration.Areas;

public class AreaViewModel
{
    public int id_area { get; set; }
    public string name { get; set; }
}

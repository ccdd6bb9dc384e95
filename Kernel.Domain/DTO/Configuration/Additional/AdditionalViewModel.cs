/*
 * An additional's id, name and decimal price, as a plain list row.
 */
namespace Kernel.Domain.DTO.Configuration.Additional;

public class AdditionalViewModel
{
    public int id_additional { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
}

/*
 * A rack; finished_at stays null while no finish date is recorded.
 */
namespace Kernel.Domain.DTO.Configuration.Racks;

public class RackViewModel
{
    public int id_rack { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public DateTime? finished_at { get; set; }
}

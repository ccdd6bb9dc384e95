/*
 * Machine model record with brand and model strings, an optional second id and deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class MachineModel
{
    public int id_machine_model { get; set; }
    public int? id_helen_machine_model { get; set; }
    public string brand { get; set; }
    public string model { get; set; }
    public DateTime? deleted_at { get; set; }
}

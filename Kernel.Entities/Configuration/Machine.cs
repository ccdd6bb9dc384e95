/*
 * Machine record linking a machine model, branch and section, with a serial number, an optional
 * second machine id and deleted_at.
 */
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

public class Machine
{
    public int id_machine { get; set; }
    public int id_machine_model { get; set; }
    public int id_branch { get; set; }
    public int id_section { get; set; }
    public string serial_number { get; set; }
    /// <summary>
    /// ForeignKey ties this navigation to id_machine_model, so it refers to the MachineModel whose
    /// key that field holds.
    /// </summary>
    [ForeignKey("id_machine_model")] public MachineModel MachineModel { get; set; }
    /// <summary>
    /// Same pattern for the Branch named by id_branch.
    /// </summary>
    [ForeignKey("id_branch")] public Branch Branch { get; set; }
    public int? id_helen_machine { get; set; }
    public DateTime? deleted_at { get; set; }
}

/*
 * A status change keyed by id_helen_machine_model, and the configuration update shape with a
 * status added.
 */
namespace Kernel.Domain.DTO.Apis.MachineModel;

public class UpdateStatus
{
    public int id_helen_machine_model { get; set; }
    public bool status { get; set; }
}

public class MachineModelViewModelApi : Configuration.MachineModel.UpdateViewModel
{
    public bool status { get; set; }
}

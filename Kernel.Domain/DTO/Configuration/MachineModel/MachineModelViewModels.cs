/*
 * Models machine models by inheritance from create to update; the table view adds a count of
 * machines, and the other two views add nothing. id_helen_machine_model is nullable.
 */
namespace Kernel.Domain.DTO.Configuration.MachineModel;

public class CreateViewModel
{
    public int? id_helen_machine_model { get; set; }
    public string brand { get; set; }
    public string model { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_machine_model { get; set; }
}

public class MachineModelViewModel : UpdateViewModel
{
}

public class MachineModelTableViewModel : UpdateViewModel
{
    public int machines { get; set; }
}

public class GetMachineModelByCompanyModel : UpdateViewModel
{
}

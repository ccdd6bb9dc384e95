namespace Kernel.Domain.DTO.Apis.Machine;

/// <summary>A machine as the outside system sends it: it and its branch, model and section by their id_helen_* ids.</summary>
public class MachineCreateViewApi
{
    public int id_helen_machine { get; set; }
    public int id_helen_branch { get; set; }
    public int id_helen_machine_model { get; set; }
    public int id_helen_section { get; set; }
    public string serial_number { get; set; }
}

public class UpdateViewModelAPI : MachineCreateViewApi
{
}

public class UpdateStatusMachineView
{
    public int id_helen_machine { get; set; }
    public bool status { get; set; }
}

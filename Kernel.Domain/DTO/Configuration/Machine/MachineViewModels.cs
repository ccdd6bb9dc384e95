using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.Machine;

public class CreateViewModel
{
    public int id_machine_model { get; set; }
    public int id_branch { get; set; }
    public int id_section { get; set; }
    public string serial_number { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_machine { get; set; }
}

public class MachineViewModel : UpdateViewModel
{
    public int? id_helen_machine { get; set; }
    public string branch { get; set; }
    public string section { get; set; }
    public string brand { get; set; }
    public string model { get; set; }
}

/// <summary>A CSV with a header line and the columns branch, section, brand, model, serial_number (names as in the catalogues).</summary>
public class UploadCsvModel
{
    public IFormFile file { get; set; }
}

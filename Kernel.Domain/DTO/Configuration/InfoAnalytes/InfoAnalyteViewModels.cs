namespace Kernel.Domain.DTO.Configuration.InfoAnalytes;

public class CreateUpdateAnalyteViewModel
{
    public int id_info_analyte { get; set; }
    public string name { get; set; }
}

public class CreateUpdateCharacteristicViewModel : CreateUpdateAnalyteViewModel
{
}

/// <summary>The exams whose analytes use the entry; an entry in use changes only when the update is confirmed.</summary>
public class UpdateInfoAnalyteResult
{
    public bool updated { get; set; }
    public List<int> id_exams { get; set; }
}

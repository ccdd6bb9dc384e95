namespace Kernel.Domain.DTO.Apis.SectionaApi;

/// <summary>A section as the outside system sends it, known by its id_helen_section.</summary>
public class CreateViewModelApi : Configuration.Section.CreateViewModel
{
    public int id_helen_section { get; set; }
}

public class UpdateViewModelApi : CreateViewModelApi
{
}

public class UpdateStatusApi
{
    public int id_helen_section { get; set; }
    public bool status { get; set; }
}

public class ListSectionApi : CreateViewModelApi
{
    public int id_section { get; set; }
    public bool status { get; set; }
}

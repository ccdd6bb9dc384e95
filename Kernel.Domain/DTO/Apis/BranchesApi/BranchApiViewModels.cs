namespace Kernel.Domain.DTO.Apis.BranchesApi;

/// <summary>A branch as the outside system sends it, known by its id_helen_branch.</summary>
public class CreateViewModelApi : Configuration.Branches.CreateViewModel
{
    public int id_helen_branch { get; set; }
}

public class UpdateViewModelApi : CreateViewModelApi
{
}

public class BranchViewModelApi : CreateViewModelApi
{
    public int id_branch { get; set; }
}

namespace Kernel.Domain.DTO.Configuration.ProfitPercentage;

/// <summary>
/// The profit percentage of a branch, or the general one when id_branch is null.
/// </summary>
public class CreateViewModel
{
    public int? id_branch { get; set; }
    public decimal percentage { get; set; }
}

public class BranchPercentageViewModel : CreateViewModel
{
    public string branch { get; set; }
}

public class ProfitPercentageViewModel
{
    public decimal? percentage { get; set; }
    public List<BranchPercentageViewModel> branches { get; set; }
}

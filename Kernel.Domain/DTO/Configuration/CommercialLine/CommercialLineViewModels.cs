/*
 * Models a commercial line by inheritance: CreateViewModel holds name and an optional rate,
 * UpdateViewModel adds the key, CommercialLineViewModel adds a nullable
 * id_dalvetix_commercial_line, and CommercialLineBranchView nests its branch rows.
 */
namespace Kernel.Domain.DTO.Configuration.CommercialLine;

public class CreateViewModel
{
    public string name { get; set; }
    public int? id_rate { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_commercial_line { get; set; }
}

public class CommercialLineViewModel : UpdateViewModel
{
    public int? id_dalvetix_commercial_line { get; set; }
}

/// <summary>A commercial line with the branches under it.</summary>
public class CommercialLineBranchView : CommercialLineViewModel
{
    /// <summary>
    /// Not initialized, so it stays null until filled.
    /// </summary>
    public List<CommercialBranchViewModel> branches { get; set; }
}

public class CommercialBranchViewModel
{
    public int id_branch { get; set; }
    public string branch { get; set; }
    public int id_commercial_line { get; set; }
    public string commercial_line { get; set; }
}

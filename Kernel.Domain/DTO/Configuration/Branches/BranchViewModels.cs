/*
 * Branch shapes: a create body with address, contact and nullable commercial line and rate ids, an
 * update that adds id_branch, and a view that adds the Helen id.
 */
namespace Kernel.Domain.DTO.Configuration.Branches;

public class CreateViewModel
{
    public int? id_commercial_line { get; set; }
    public int id_state { get; set; }
    public int id_municipality { get; set; }
    public int cp { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public string number_phone { get; set; }
    public string email { get; set; }
    public string address { get; set; }
    public string colony { get; set; }
    public string name_responsible { get; set; }
    public string url { get; set; }
    public bool toma { get; set; }
    public int? id_rate { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_branch { get; set; }
}

public class BranchViewModel : UpdateViewModel
{
    /// <summary>
    /// Nullable here, so a branch with no Helen id can be shown; BranchesApi.CreateViewModelApi
    /// uses a plain int instead.
    /// </summary>
    public int? id_helen_branch { get; set; }
}

public class BranchCommercialLineViewModel
{
    public int id_branch { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

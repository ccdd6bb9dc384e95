using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

/// <summary>A sampling: a named package of sampling items (tubes, swabs...) an exam or profile is taken with.</summary>
[Table("cat_samplings")]
public class SamplingPackage
{
    [Key] public int id_sampling { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}

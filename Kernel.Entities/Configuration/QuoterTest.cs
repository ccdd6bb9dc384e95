using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

/// <summary>
/// Line of a quoter in tr_quoter_tests for an exam or a profile (either id nullable), with the name
/// and decimal price stored on the line itself.
/// </summary>
[Table("tr_quoter_tests")]
public class QuoterTest
{
    [Key] public int id_quoter_test { get; set; }
    public int id_quoter { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
}

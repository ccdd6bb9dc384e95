/*
 * Row in tr_profit_percentages holding a decimal percentage, tied to a branch only when id_branch
 * is set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_profit_percentages")]
public class ProfitPercentage
{
    [Key] public int id_profit_percentage { get; set; }
    public int? id_branch { get; set; }
    public decimal percentage { get; set; }
}

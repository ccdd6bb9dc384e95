/*
 * Row in tr_profit_test_percentages holding a decimal percentage for one exam.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_profit_test_percentages")]
public class ProfitTestPercentage
{
    [Key] public int id_profit_test_percentage { get; set; }
    public int id_exam { get; set; }
    public decimal percentage { get; set; }
}

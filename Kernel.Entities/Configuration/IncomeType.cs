/*
 * Declares only its id_income_type property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class IncomeType
{
    public int id_income_type { get; set; }
}

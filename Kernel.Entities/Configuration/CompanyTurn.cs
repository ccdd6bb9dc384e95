/*
 * Turn catalog row, referenced by Company.id_company_turn.
 */
namespace Kernel.Entities.Configuration;

public class CompanyTurn
{
    public int id_company_turn { get; set; }
    public string name { get; set; }
}

/*
 * Holds one company turn row: its key id_company_turn and its name.
 */
namespace Kernel.Domain.DTO.Configuration.CompanyTurn;

public class CompanyTurnViewModel
{
    public int id_company_turn { get; set; }
    public string name { get; set; }
}

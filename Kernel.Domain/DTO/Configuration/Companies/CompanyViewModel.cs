/*
 * Holds a company's base record, which create, update and detail models extend; type_client is a
 * plain int while turn and rate are nullable.
 */
namespace Kernel.Domain.DTO.Configuration.Companies;

public class CompanyViewModel
{
    public int id_company { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public string rfc { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
    public string address { get; set; }
    public int type_client { get; set; }
    public int? id_company_turn { get; set; }
    public int? id_rate { get; set; }
    public string username { get; set; }
}

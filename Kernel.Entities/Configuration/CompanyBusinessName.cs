/*
 * Billing identity for a Company, linked by id_company, with business name, rfc, tax regime,
 * postal code, email and deleted_at.
 */
namespace Kernel.Entities.Configuration;

public class CompanyBusinessName
{
    public int id_company_business_name { get; set; }
    public int id_company { get; set; }
    public string business_name { get; set; }
    public string rfc { get; set; }
    public string tax_regime { get; set; }
    /// <summary>
    /// cp is a string here, unlike the int cp on Branch, so leading zeros are kept.
    /// </summary>
    public string cp { get; set; }
    public string email { get; set; }
    public DateTime? deleted_at { get; set; }
}

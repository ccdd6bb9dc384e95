/*
 * Holds request and response shapes around companies: create and update models that extend
 * CompanyViewModel with a password, business names, a detail view with images, uploads for images
 * and a client CSV, a login pair with its token answer, and a report of companies with work order
 * counts.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.Companies;

/// <summary>
/// Inherits every CompanyViewModel field, so a create request carries username together with
/// password.
/// </summary>
public class CreateViewmodel : CompanyViewModel
{
    public string password { get; set; }
}

/// <summary>
/// Adds nothing, so an update takes the same fields as a create, password included.
/// </summary>
public class UpdateViewModel : CreateViewmodel { }

public class GetCompanyViewModel
{
    public int id_company { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

/// <summary>A business name of the company; id_company_business_name 0 adds one.</summary>
public class UpdateBusinessNameModel
{
    public int id_company_business_name { get; set; }
    public int id_company { get; set; }
    public string business_name { get; set; }
    public string rfc { get; set; }
    public string tax_regime { get; set; }
    public string cp { get; set; }
    public string email { get; set; }
}

/// <summary>
/// Same fields as UpdateBusinessNameModel under another name, as is ListBusinessNameModel.
/// </summary>
public class DetailBusinessNameModel : UpdateBusinessNameModel { }

public class ListBusinessNameModel : UpdateBusinessNameModel { }

public class DetailInformationViewModel : CompanyViewModel
{
    public string company_turn { get; set; }
    public string logo { get; set; }
    public string image { get; set; }
    /// <summary>
    /// Not initialized, so it stays null until filled.
    /// </summary>
    public List<ListBusinessNameModel> business_names { get; set; }
}

public class CreateOrUpdateImages
{
    public int id_company { get; set; }
    /// <summary>
    /// Both files bind from a multipart form as IFormFile.
    /// </summary>
    public IFormFile logo { get; set; }
    public IFormFile image { get; set; }
}

public class CsvClients
{
    /// <summary>
    /// The client CSV arrives as one IFormFile from a multipart form.
    /// </summary>
    public IFormFile file { get; set; }
}

public class LoginViewModel
{
    public string username { get; set; }
    public string password { get; set; }
}

public class CompanyTokenViewModel
{
    public int id_company { get; set; }
    public string name { get; set; }
    /// <summary>
    /// Returned with the company's key and name after a login with the pair above.
    /// </summary>
    public string token { get; set; }
}

public class ReportsCompanyViewModel
{
    public int new_companies { get; set; }
    public int work_orders { get; set; }
    public List<ReportCompanyRow> companies { get; set; }
}

public class ReportCompanyRow
{
    public int id_company { get; set; }
    public string name { get; set; }
    /// <summary>
    /// Each row flags whether the company is new and counts its own work orders.
    /// </summary>
    public bool is_new { get; set; }
    public int work_orders { get; set; }
}

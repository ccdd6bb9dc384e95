namespace Kernel.Entities.Configuration;

public class CompanyBusinessName
{
    public int id_company_business_name { get; set; }
}

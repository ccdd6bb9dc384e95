namespace Kernel.Domain.DTO.Configuration.Companies;

public class CompanyViewModel
{
    public int id_company { get; set; }
    public string name { get; set; }
}

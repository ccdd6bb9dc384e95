/*
 * Company operations. Create returns an untyped object, and updates cover the company, its
 * business names and its images. Reads go by id, rfc or client type. It also signs in to the
 * microsite, refreshes from the raw HTTP request, builds reports over a date range given as
 * strings, and loads clients from CSV.
 */
using Kernel.Domain.DTO.Configuration.Companies;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface ICompanyService
    {
        Task<object> Create(CreateViewmodel model);
        Task Update(UpdateViewModel model);
        Task UpdateBusinessName(UpdateBusinessNameModel model);
        Task CreateOrUpdateImages(CreateOrUpdateImages model);
        Task Delete(int id_company);
        Task<List<CompanyViewModel>> List();
        Task<List<GetCompanyViewModel>> ListTypeCompanies(int typeClient);
        Task<DetailInformationViewModel> GetDetailInformationCompany(int id_company);
        Task<DetailInformationViewModel> GetInformationCompany(string rfc);
        Task<DetailBusinessNameModel> GetDetailBusinessName(int id_company_business_name);
        Task<List<ListBusinessNameModel>> ListBusinessNames(int id_company);
        Task<object> LoginMicrosite(LoginViewModel model);
        Task<object> Refresh(HttpRequest request);
        Task<ReportsCompanyViewModel> ReportsCompany(string date_ini, string date_end);
        Task LoadCsvClients(CsvClients model);
    }
}

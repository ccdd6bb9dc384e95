/*
 * Company microsites: a detail lookup, plus a paged patient list whose date range and NIM filters
 * are optional strings.
 */
using Kernel.Domain.DTO.Configuration.MicrositeCompanies;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IMicrositeService
    {
        Task<MicrositeViewModel> DetailMicrosite(int id_company);
        Task<PageResult<MicrositeDetailPatient>> GetListPatients(IPaginationUtility pagination, int id_company, string? date_from, string? date_to, string? nim);
    }
}

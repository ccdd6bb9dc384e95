/*
 * Doctor maintenance and lookups. Create returns an untyped object. Listing is paged through the
 * pagination utility with an optional search and commercial-partner flag. The report runs over a
 * date range given as strings.
 */
using Kernel.Domain.DTO.Configuration.Doctors;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IDoctorService
    {
        Task<object> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task<PageResult<DoctorViewModel>> List(IPaginationUtility pagination, string? search, bool? only_commercial_partner);
        Task Delete(int id_doctor);
        Task<List<SearchDoctorViewModel>> SearchDoctor(string query);
        Task<DoctorViewModel> FindDoctorId(int id_doctor);
        Task<DoctorInformation> ReportDoctors(string date_ini, string date_end);
    }
}

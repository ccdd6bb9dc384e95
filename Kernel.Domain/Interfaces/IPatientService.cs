/*
 * Patient records support create, update and delete, several list and search forms, and lookup by
 * id with an optional UUID. They also support short and tax-data updates and a parameterless
 * membership update.
 */
using Kernel.Domain.DTO.Configuration.Patients;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IPatientService
    {
        /// <summary>
        /// Returns object rather than a typed view model, as UpdateTaxInformation does too.
        /// </summary>
        Task<object> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_patient);
        Task<List<PatientViewModel>> List();
        /// <summary>
        /// Paged list whose search, CURP, name, phone, email and membership filters are all
        /// nullable.
        /// </summary>
        Task<PageResult<PatientViewModel>> ListPatient(IPaginationUtility pagination, string? search, string? curp, string? name, string? phone, string? email, bool? membership);
        Task<List<SearchPatientViewModel>> SearchList(string query);
        Task<FindPatientViewModel> FindPatientId(int id_patient, string? unique_uuid);
        Task UpdateShort(UpdateShortViewModel model);
        Task<List<PatientViewModel>> FilterPatients(FilterPatientViewModel model);
        Task UpdateMembership();
        Task<object> UpdateTaxInformation(UpdateTaxDataModel model);
    }
}

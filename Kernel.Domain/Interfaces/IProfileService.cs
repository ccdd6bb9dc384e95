/*
 * Profiles: create, update and delete, removing a profile exam entry, and several text searches.
 * It also offers lookups by id and type, price resolution for a given context, CSV upload, rate
 * prices, and a string-trimming helper keyed by analyte.
 */
using Kernel.Domain.DTO.Configuration.Profiles;

namespace Kernel.Domain.Interfaces;

public interface IProfileService
{
    Task<List<ProfileViewModel>> List();
    Task<ProfileViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task Delete(int id_profile);
    Task DeleteExamProfile(int id_profile, int id_profile_exam);
    Task<List<SearchProfileExam>> ListProfileExam(string query, bool isWorkOrder);
    Task<List<SearchProfileSupplies>> ListProfileSupplies(string query, bool isWorkOrder);
    Task<List<SearchProfile>> ListProfile(string query);
    Task<List<SearchProfileExamCode>> ListProfileExamCode(string query);
    Task<ProfileViewModelById> ListProfileById(int id_profile);
    /// <summary>
    /// Takes the branch, commercial line, company and doctor context the exam price lookups take,
    /// but with a patient id instead of a client id. It also takes a non-nullable is_membership and
    /// a with_exams flag.
    /// </summary>
    Task<FindProfileViewModel> FindProfileId(int id_profile, int id_branch, int id_commercial_line, int id_patient, int id_company, int id_doctor, bool is_membership, bool validation_strict, bool with_exams);
    Task<ProfileExamViewModel> FindProfileExamFromIdType(int id_profile_exam, string tipo);
    Task UploadProfileCsv(UploadProfilesCsv model);
    Task<List<ListPricesByRates>> getPriceFromRates(int id_profile);
    Task<string> RecorteCadena(string numero, int id_analyte);
}

/*
 * Sample handling: reading data by NIM or patient through one DataModel, and listing a work
 * order's exams and profiles. Batch check, acceptance, refusal and MicSample steps take lists and
 * return strings.
 */
using Kernel.Domain.DTO.Configuration.Sass;

namespace Kernel.Domain.Interfaces;

public interface ISassService
{
    Task<ResponseViewModel> GetDataFromNim(DataModel model);
    Task<ResponseViewModel> GetDataNim(DataModel model);
    Task<ResponsePatientSample> GetDataFromPatient(DataModel model);
    Task<ResponsePatientSample> PatientSendSample(DataModel model);
    Task<List<ListExamAndProfile>> ListProfileAndExamsSample(int id_work_order);
    Task<string> CheckSpecimenFlebotomia(List<ListCheckSpecimen> model);
    Task<string> AcceptTracking(List<ListAcceptRefused> model);
    /// <summary>
    /// The only batch step that returns nothing, and it takes the user id.
    /// </summary>
    Task CreateRefusedGlobal(List<CreateViewRefusedGlobal> model, int user);
    Task<string> RefusedSample2(List<ListAcceptRefused2> model);
    Task<string> MicSample(List<ListMicDetail> model);
}

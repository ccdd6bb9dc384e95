/*
 * Sampling workflow keyed by NIM or work order. It starts a sample, runs three staged updates
 * (UpdateCiSample and UpdateTmSample share SampleQuestionViewModel, UpdateESample has its own
 * model), produces a PDF, cancels, and returns detail lists.
 */
using Kernel.Domain.DTO.Configuration.Sample;

namespace Kernel.Domain.Interfaces;

public interface ISampleService
{
    Task<object> CreateInitSample(SamplingNewViewModel model);
    Task UpdateCiSample(SampleQuestionViewModel model);
    Task UpdateTmSample(SampleQuestionViewModel model);
    Task UpdateESample(SampleEndViewModel model);
    Task<string> CreateOrDownloadCIPdf(string nim);
    Task CancelSample(string nim);
    /// <summary>
    /// Filters by NIM and a date range given as strings.
    /// </summary>
    Task<List<ListConsentInformedSample>> ListPatientCISample(string nim, string date_ini, string date_end);
    Task SampleUpdateData(SampleUpdateData model);
    Task<List<ListPendingSample>> DetailSample(string nim);
    Task<List<ListPendingSend>> DetailSendSample1(int id_work_order);
    Task<List<ListPendingSend>> DetailSendSample2(int id_work_order);
    Task<List<ListTrackinReception>> DetailtrackingReception(int id_work_order);
}

/*
 * Sampling setup: listing items and samplings, creating one, and saving or reading the sampling
 * attached to an exam or a profile.
 */
using Kernel.Domain.DTO.Configuration.Samplings;

namespace Kernel.Domain.Interfaces;

public interface ISamplingService
{
    Task<List<SamplingItemView>> ListSamplingItems();
    Task<List<SamplingView>> ListSamplings();
    Task Create(SamplingView model);
    Task SaveSamplingFromExam(SamplingExamViewModel model);
    Task<SamplingExamViewModel> GetSamplingFromExam(int id_exam);
    Task<List<SamplingExamViewModel>> GetSamplingFromProfile(int id_profile);
}

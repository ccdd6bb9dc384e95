/*
 * Declares the microbiology sample catalogue: create returning the stored sample, update, delete
 * by id, list and text search.
 */
using Kernel.Domain.DTO.Configuration.Micro.SampleMic;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ISampleMicService
    {
        Task<SampleMicViewModel> Create(CreateViewModel model);
        Task Update(UpdateMicViewModel model);
        Task Delete(int id_mic_sample);
        Task<List<SampleMicViewModel>> List();
        Task<List<SearchSampleMic>> SearchSampleMic(string query);
    }
}

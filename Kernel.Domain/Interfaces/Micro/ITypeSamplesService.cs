/*
 * Declares the microbiology sample type catalogue: list, create returning the stored type, update,
 * delete by id and text search.
 */
using Kernel.Domain.DTO.Configuration.TypeSamples;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ITypeSamplesService
    {
        Task<List<TypeSamplesViewModel>> List();
        Task<TypeSamplesViewModel> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_mic_type_sample);
        Task<List<SearchTypeSample>> SearchTypeSample(string query);
    }
}

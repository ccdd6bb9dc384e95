/*
 * Sections: local operations with List filtered by an imagenology flag, and a separate API set
 * using its own view models plus a status update.
 */
using Kernel.Domain.DTO.Apis.SectionaApi;
using Kernel.Domain.DTO.Configuration.Section;

namespace Kernel.Domain.Interfaces;

public interface ISectionService
{
    Task Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<SectionViewModel>> List(bool is_imagenology);
    Task Delete(int id_section);
    Task CreateAPI(CreateViewModelApi model);
    Task UpdateAPI(UpdateViewModelApi model);
    Task UpdateStatusAPI(UpdateStatusApi model);
    Task<List<ListSectionApi>> ListAPI();
}

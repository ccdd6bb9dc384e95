/*
 * Keeps sections that are edited locally and also synced from an outside system keyed by
 * id_helen_section. Local and API creation both call Free to refuse a taken value before Add. API
 * updates and status changes find the row by the outside id, and status works through the base
 * soft delete.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.SectionaApi;
using Kernel.Domain.DTO.Configuration.Section;
using Kernel.Domain.Interfaces;

namespace Kernel.Domain.Services;

public class SectionService : SyncedCatalogueService<Kernel.Entities.Configuration.Section>, ISectionService
{
    public SectionService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        await Free(x => x.name == model.name);
        await Add(model);
    }

    public async Task Update(UpdateViewModel model)
    {
        // The section itself is excluded, so saving it under its unchanged name passes.
        await Free(x => x.name == model.name && x.id_section != model.id_section);
        await Change(model.id_section, model);
    }

    public Task<List<SectionViewModel>> List(bool is_imagenology) => All<SectionViewModel>(x => x.is_imagenology == is_imagenology);

    public Task Delete(int id_section) => Remove(id_section);

    public async Task CreateAPI(CreateViewModelApi model)
    {
        // Either a taken outside id or a taken name is a conflict.
        await Free(x => x.id_helen_section == model.id_helen_section || x.name == model.name);
        await Add(model);
    }

    public Task UpdateAPI(UpdateViewModelApi model) => ChangeBy(x => x.id_helen_section == model.id_helen_section, model);

    public Task UpdateStatusAPI(UpdateStatusApi model) => SetActive(x => x.id_helen_section == model.id_helen_section, model.status);

    /// <summary>
    /// Only rows carrying an outside id are listed, including inactive ones, each with its status.
    /// </summary>
    public Task<List<ListSectionApi>> ListAPI() => AllWithStatus<ListSectionApi>(x => x.id_helen_section != null);
}

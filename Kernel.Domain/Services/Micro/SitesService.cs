/*
 * Exposes the Sites catalogue through the CatalogueService base: each method hands its work to the
 * inherited All, Add, Change or Remove, and Create turns the row Add returns into a SitesViewModel
 * with Copy.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Sites;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Services.Micro;

public class SitesService : CatalogueService<Kernel.Entities.Configuration.Micro.Sites>, ISitesService
{
    public SitesService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<SitesViewModel>> List() => All<SitesViewModel>();

    public async Task<SitesViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<SitesViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_mic_site, model);

    public Task Delete(int id_mic_site) => Remove(id_mic_site);
}

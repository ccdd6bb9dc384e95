/*
 * Site areas catalogue, where every area belongs to a site. Create and Update refuse a site id
 * that has no Sites row before handing the model to the base Add or Change. Areas can be listed
 * all together or for one site.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.SitesAreas;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

public class SitesAreasService : CatalogueService<Kernel.Entities.Configuration.SitesAreas>, ISiteAreasService
{
    public SitesAreasService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// Only areas whose id_mic_site matches; an unknown site gives an empty list, not an error.
    /// </summary>
    public Task<List<SitesAreasViewModel>> List(int id_mic_site) => All<SitesAreasViewModel>(x => x.id_mic_site == id_mic_site);

    public Task<List<SitesAreasViewModel>> List() => All<SitesAreasViewModel>();

    public async Task<SitesAreasViewModel> Create(CreateViewModel model)
    {
        await SiteExists(model.id_mic_site);
        return (await Add(model)).Copy<SitesAreasViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        // Update checks the site too, so moving an area to another site requires that site to
        // exist.
        await SiteExists(model.id_mic_site);
        await Change(model.id_mic_site_area, model);
    }

    public Task Delete(int id_mic_site_area) => Remove(id_mic_site_area);

    /// <summary>
    /// Throws not found when no Sites row has this id.
    /// </summary>
    private async Task SiteExists(int id_mic_site)
    {
        if (!await _context.Sites.AnyAsync(x => x.id_mic_site == id_mic_site)) throw new KernelNotFoundException("Site not found");
    }
}

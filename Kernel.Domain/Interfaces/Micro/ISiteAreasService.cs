/*
 * Declares the site area catalogue, listable for one site id or across all sites, with create,
 * update and delete.
 */
using Kernel.Domain.DTO.Configuration.SitesAreas;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ISiteAreasService
    {
        Task<List<SitesAreasViewModel>> List(int id_mic_site);
        Task<List<SitesAreasViewModel>> List();
        Task<SitesAreasViewModel> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_mic_site_area);
    }
}

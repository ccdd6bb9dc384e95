/*
 * Declares list, create returning the stored site, update and delete by id for microbiology sites.
 */
using Kernel.Domain.DTO.Configuration.Sites;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ISitesService
    {
        Task<List<SitesViewModel>> List();
        Task<SitesViewModel> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_mic_site);
    }
}

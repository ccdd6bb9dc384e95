/*
 * Declares create, update, list and delete by id for the culture catalogue, all asynchronous.
 */
using Kernel.Domain.DTO.Configuration.Micro.Cultures;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ICultureService
    {
        Task Create(CultureViewModel model);
        Task Update(CultureViewModel model);
        Task<List<CultureViewModel>> List();
        Task Delete(int id_mic_culture);
    }
}

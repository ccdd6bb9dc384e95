/*
 * Declares create, update, list and delete by id for the CatNom catalogue, all asynchronous.
 */
using Kernel.Domain.DTO.Configuration.Micro.CatNom;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface ICatNomService
    {
        Task Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task<List<ListModel>> List();
        Task Delete(int id_mic_nom);
    }
}

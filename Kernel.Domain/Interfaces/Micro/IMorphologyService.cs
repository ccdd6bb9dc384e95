/*
 * Declares create, update, list and delete by id for the morphology catalogue, all asynchronous.
 */
using Kernel.Domain.DTO.Configuration.Micro.Morphologys;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IMorphologyService
    {
        Task Create(MorphologyViewModel model);
        Task Update(MorphologyViewModel model);
        Task<List<MorphologyViewModel>> List();
        Task Delete(int id_morphology);
    }
}

/*
 * Declares the antibiogram catalogue: create, update, list and delete by id, plus listing the
 * antibiograms tied to one bacterium id.
 */
using Kernel.Domain.DTO.Configuration.Micro.Antibiograms;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IAntibiogramService
    {
        Task Create(AntibiogramViewModel model);
        Task Update(AntibiogramViewModel model);
        Task<List<AntibiogramViewModel>> List();
        Task Delete(int id_antibiogram);
        Task<List<AntibiogramViewModel>> GetAntibiogramFromBacterium(int id_mic_bacterium);
    }
}

/*
 * Declares create, update, list and delete by id for the antibiotic catalogue, all asynchronous.
 */
using Kernel.Domain.DTO.Configuration.Micro.Antibiotics;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IAntibioticService
    {
        Task Create(AntibioticViewModel model);
        Task Update(AntibioticViewModel model);
        Task<List<AntibioticViewModel>> List();
        Task Delete(int id_antibiotic);
    }
}

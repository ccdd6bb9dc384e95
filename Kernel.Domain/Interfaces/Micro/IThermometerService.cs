/*
 * Declares the thermometer catalogue; create takes its own view model, while update and list share
 * ThermometerViewModel.
 */
using Kernel.Domain.DTO.Configuration.Micro.Thermometers;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IThermometerService
    {
        Task Create(CreateThermometerViewModel model);
        Task Update(ThermometerViewModel model);
        Task<List<ThermometerViewModel>> List();
        Task Delete(int id_thermometer);
    }
}

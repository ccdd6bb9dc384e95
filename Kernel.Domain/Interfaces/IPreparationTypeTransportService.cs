/*
 * Preparation type transports: Create returns the created view model, while Update and Delete
 * return nothing.
 */
using Kernel.Domain.DTO.Configuration.PreparationTypeTransports;

namespace Kernel.Domain.Interfaces;

public interface IPreparationTypeTransportService
{
    Task<PreparationTypeTransportViewModel> Create(CreateViewModel model);
    Task Update(UpdateViewModel model);
    Task<List<PreparationTypeTransportViewModel>> List();
    Task Delete(int id_preparation_type_transport);
}

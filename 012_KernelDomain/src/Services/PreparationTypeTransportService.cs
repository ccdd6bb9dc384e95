using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PreparationTypeTransports;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class PreparationTypeTransportService(DbContextKernel context) : CatalogueService<PreparationTypeTransport>(context), IPreparationTypeTransportService
{
    public async Task<PreparationTypeTransportViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<PreparationTypeTransportViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_preparation_type_transport, model);

    public Task<List<PreparationTypeTransportViewModel>> List() => All<PreparationTypeTransportViewModel>();

    public Task Delete(int id_preparation_type_transport) => Remove(id_preparation_type_transport);
}

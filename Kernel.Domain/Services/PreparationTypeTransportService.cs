/*
 * Manages preparation type transports purely through CatalogueService: Create passes the model to
 * Add and copies the added row into the view model, while Update, List and Delete hand their ids
 * and models straight to Change, All and Remove.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PreparationTypeTransports;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class PreparationTypeTransportService : CatalogueService<PreparationTypeTransport>, IPreparationTypeTransportService
{
    public PreparationTypeTransportService(DbContextKernel context) : base(context)
    {
    }

    public async Task<PreparationTypeTransportViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<PreparationTypeTransportViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_preparation_type_transport, model);

    public Task<List<PreparationTypeTransportViewModel>> List() => All<PreparationTypeTransportViewModel>();

    public Task Delete(int id_preparation_type_transport) => Remove(id_preparation_type_transport);
}

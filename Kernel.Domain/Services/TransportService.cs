/*
 * Transport catalogue that uses TransportView for both create and update; on update, id_transport
 * picks the row that the shared Change writes to.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Transports;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class TransportService : CatalogueService<Transport>, ITransportService
{
    public TransportService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(TransportView model) => Add(model);

    public Task Update(TransportView model) => Change(model.id_transport, model);

    public Task<List<TransportView>> List() => All<TransportView>();

    public Task Delete(int id_transport) => Remove(id_transport);
}

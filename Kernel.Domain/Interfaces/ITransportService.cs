/*
 * Transports, with TransportView used for create, update and list.
 */
using Kernel.Domain.DTO.Configuration.Transports;

namespace Kernel.Domain.Interfaces;

public interface ITransportService
{
    Task Create(TransportView model);
    Task Update(TransportView model);
    Task<List<TransportView>> List();
    Task Delete(int id_transport);
}

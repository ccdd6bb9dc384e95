using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Transports;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TransportService(DbContextKernel context) : ITransportService
{
    public async Task Create(TransportView model)
    {
        var row = model.Copy(new Transport());
        context.Transport.Add(row);
        await context.SaveChangesAsync();
    }

    public async Task Update(TransportView model)
    {
        model.Copy(await Find(model.id_transport));
        await context.SaveChangesAsync();
    }

    public async Task<List<TransportView>> List() => (await context.Transport.ToListAsync()).Select(x => x.Copy<TransportView>()).ToList();

    public async Task Delete(int id_transport)
    {
        (await Find(id_transport)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Transport> Find(int id) => await context.Transport.FirstOrDefaultAsync(x => x.id_transport == id) ?? throw new KernelNotFoundException("Transport not found");
}

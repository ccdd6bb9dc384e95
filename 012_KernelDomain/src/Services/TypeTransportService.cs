using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypeTransports;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TypeTransportService(DbContextKernel context) : ITypeTransportService
{
    public async Task<TypeTransportViewModel> Create(CreateViewModel model)
    {
        var row = model.Copy(new TypeTransport());
        context.TypeTransport.Add(row);
        await context.SaveChangesAsync();
        return row.Copy<TypeTransportViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_type_transport));
        await context.SaveChangesAsync();
    }

    public async Task<List<TypeTransportViewModel>> List() => (await context.TypeTransport.ToListAsync()).Select(x => x.Copy<TypeTransportViewModel>()).ToList();

    public async Task Delete(int id_type_transport)
    {
        (await Find(id_type_transport)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    public Task<List<PreparationsTypeTransportViewModel>> GetPreparations(int id_type_transport) => context.PreparationTypeTransport
        .Where(x => x.id_type_transport == id_type_transport)
        .Select(x => new PreparationsTypeTransportViewModel { id_preparation_type_transport = x.id_preparation_type_transport, name = x.name })
        .ToListAsync();

    private async Task<TypeTransport> Find(int id) => await context.TypeTransport.FirstOrDefaultAsync(x => x.id_type_transport == id) ?? throw new KernelNotFoundException("TypeTransport not found");
}

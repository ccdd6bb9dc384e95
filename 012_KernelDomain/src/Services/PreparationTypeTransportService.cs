using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PreparationTypeTransports;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class PreparationTypeTransportService(DbContextKernel context) : IPreparationTypeTransportService
{
    public async Task<PreparationTypeTransportViewModel> Create(CreateViewModel model)
    {
        var row = model.Copy(new PreparationTypeTransport());
        context.PreparationTypeTransport.Add(row);
        await context.SaveChangesAsync();
        return row.Copy<PreparationTypeTransportViewModel>();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_preparation_type_transport));
        await context.SaveChangesAsync();
    }

    public async Task<List<PreparationTypeTransportViewModel>> List() => (await context.PreparationTypeTransport.ToListAsync()).Select(x => x.Copy<PreparationTypeTransportViewModel>()).ToList();

    public async Task Delete(int id_preparation_type_transport)
    {
        (await Find(id_preparation_type_transport)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<PreparationTypeTransport> Find(int id) => await context.PreparationTypeTransport.FirstOrDefaultAsync(x => x.id_preparation_type_transport == id) ?? throw new KernelNotFoundException("PreparationTypeTransport not found");
}

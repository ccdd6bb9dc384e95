using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CancellationReazonSample;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class CancellationReazonSampleService(DbContextKernel context) : CatalogueService<CancellationReazonSample>(context), ICancellationReazonSampleService
{
    public async Task Create(CreateViewModel model)
    {
        if (await context.CancellationReazonSample.AnyAsync(x => x.name == model.name)) throw new KernelConflictException("The cancellation reason already exists");
        context.CancellationReazonSample.Add(new CancellationReazonSample { name = model.name });
        await context.SaveChangesAsync();
    }

    public Task<List<ListCancellationReazonSample>> List() => All<ListCancellationReazonSample>();

    public Task Delete(int id_cancellation_reazon_sample) => Remove(id_cancellation_reazon_sample);

    public async Task Update(UpdateCancellationReazonModel model)
    {
        (await Find(model.id_cancellation_reazon_sample)).name = model.name;
        await context.SaveChangesAsync();
    }

    // Names already in the catalogue are skipped.
    public async Task MassiveUploadCancellationReazon(FormMassive form)
    {
        using var reader = new StreamReader(form.file.OpenReadStream());
        var names = (await reader.ReadToEndAsync()).Split('\n').Skip(1).Select(l => l.Split(',')[0].Trim().Trim('"')).Where(n => n != "").Distinct().ToList();
        var known = await context.CancellationReazonSample.Where(x => names.Contains(x.name)).Select(x => x.name).ToListAsync();
        context.CancellationReazonSample.AddRange(names.Except(known).Select(n => new CancellationReazonSample { name = n }));
        await context.SaveChangesAsync();
    }
}

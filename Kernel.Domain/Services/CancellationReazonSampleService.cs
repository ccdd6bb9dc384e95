/*
 * Keeps the catalogue of sample cancellation reasons. Create and the bulk upload both refuse or
 * skip a name already stored. Update renames the row found by id, and Delete stamps deleted_at
 * through CatalogueService.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CancellationReazonSample;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class CancellationReazonSampleService : CatalogueService<CancellationReazonSample>, ICancellationReazonSampleService
{
    public CancellationReazonSampleService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(CreateViewModel model)
    {
        if (await _context.CancellationReazonSample.AnyAsync(x => x.name == model.name)) throw new KernelConflictException("The cancellation reason already exists");
        _context.CancellationReazonSample.Add(new CancellationReazonSample { name = model.name });
        await _context.SaveChangesAsync();
    }

    public Task<List<ListCancellationReazonSample>> List() => All<ListCancellationReazonSample>();

    public Task Delete(int id_cancellation_reazon_sample) => Remove(id_cancellation_reazon_sample);

    public async Task Update(UpdateCancellationReazonModel model)
    {
        (await Find(model.id_cancellation_reazon_sample)).name = model.name;
        await _context.SaveChangesAsync();
    }

    // Names already in the catalogue are skipped.
    public async Task MassiveUploadCancellationReazon(FormMassive form)
    {
        using var reader = new StreamReader(form.file.OpenReadStream());
        // Drops the header line and keeps the first comma-separated field of each line. Trim
        // strips spaces and a trailing \r, then the quotes. For example, "Hemolyzed",x gives
        // Hemolyzed. Empty and repeated names are dropped.
        var names = (await reader.ReadToEndAsync()).Split('\n').Skip(1).Select(l => l.Split(',')[0].Trim().Trim('"')).Where(n => n != "").Distinct().ToList();
        // Only the stored names that appear in the file are fetched, so Except below leaves just
        // the new ones.
        var known = await _context.CancellationReazonSample.Where(x => names.Contains(x.name)).Select(x => x.name).ToListAsync();
        _context.CancellationReazonSample.AddRange(names.Except(known).Select(n => new CancellationReazonSample { name = n }));
        await _context.SaveChangesAsync();
    }
}

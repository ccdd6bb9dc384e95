/*
 * Keeps the rack catalogue: creating, renaming, listing, looking racks up by id or code, stamping
 * deletion and marking a rack finished. Create and Update first run CodeFree, which rejects a code
 * held by another rack, and only then write. Every lookup goes through Find, so callers get a
 * tracked Rack or a KernelNotFoundException, never null. Each write ends with its own
 * SaveChangesAsync on the injected context.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Racks;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class RackService : IRackService
{
    private readonly DbContextKernel _context;

    public RackService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task Create(RackViewModel model)
    {
        // Any rack with this code and a different id_rack makes this throw before anything is
        // added.
        await CodeFree(model);
        _context.Rack.Add(new Rack { code = model.code, name = model.name });
        await _context.SaveChangesAsync();
    }

    public async Task Update(RackViewModel model)
    {
        // The code check runs before the rack is loaded, so a taken code raises a conflict even
        // when the id does not exist.
        await CodeFree(model);
        var rack = await Find(x => x.id_rack == model.id_rack);
        rack.code = model.code;
        rack.name = model.name;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Loads every rack into memory, then maps each one with Copy; no condition is applied here.
    /// </summary>
    public async Task<List<RackViewModel>> List() => (await _context.Rack.ToListAsync()).Select(x => x.Copy<RackViewModel>()).ToList();

    /// <summary>
    /// Stamps deleted_at with local time instead of removing the row; an unknown id throws from
    /// Find before anything is saved.
    /// </summary>
    public async Task Delete(int id_rack)
    {
        (await Find(x => x.id_rack == id_rack)).deleted_at = DateTime.Now;
        await _context.SaveChangesAsync();
    }

    public async Task<RackViewModel> GetRackFromId(int id_rack) => (await Find(x => x.id_rack == id_rack)).Copy<RackViewModel>();

    public async Task<RackViewModel> GetRackFromCode(string code) => (await Find(x => x.code == code)).Copy<RackViewModel>();

    public async Task FinishRack(int id_previous_rack)
    {
        var rack = await Find(x => x.id_rack == id_previous_rack);
        // finished_at is set only once: a second call throws, so the first finish time is kept.
        if (rack.finished_at != null) throw new KernelConflictException("The rack is already finished");
        rack.finished_at = DateTime.Now;
        await _context.SaveChangesAsync();
    }

    private async Task CodeFree(RackViewModel model)
    {
        // Leaving out the model's own id_rack lets an update that keeps the rack's current code
        // pass the check.
        if (await _context.Rack.AnyAsync(x => x.code == model.code && x.id_rack != model.id_rack)) throw new KernelConflictException("The rack code is in use");
    }

    /// <summary>
    /// A null from FirstOrDefaultAsync becomes KernelNotFoundException, so every caller receives an
    /// entity it can change and save.
    /// </summary>
    private async Task<Rack> Find(Expression<Func<Rack, bool>> where) => await _context.Rack.FirstOrDefaultAsync(where) ?? throw new KernelNotFoundException("Rack not found");
}

using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// What the catalogue services share: rows of T made and changed from a DTO by same-named properties,
/// listed as DTOs, found by key (KernelNotFoundException when missing) and deleted by setting deleted_at.
/// </summary>
public abstract class CatalogueService<T> where T : class, new()
{
    protected readonly DbContextKernel _context;

    protected CatalogueService(DbContextKernel context)
    {
        _context = context;
    }

    protected async Task<T> Add(object model)
    {
        var row = model.Copy(new T());
        _context.Add(row);
        await _context.SaveChangesAsync();
        return row;
    }

    protected async Task Change(int id, object model)
    {
        model.Copy(await Find(id));
        await _context.SaveChangesAsync();
    }

    protected async Task<List<V>> All<V>(Expression<Func<T, bool>> where = null) where V : new() =>
        (await _context.Set<T>().Where(where ?? (x => true)).ToListAsync()).Select(x => x.Copy<V>()).ToList();

    protected async Task Remove(int id)
    {
        _context.Entry(await Find(id)).Property("deleted_at").CurrentValue = DateTime.Now;
        await _context.SaveChangesAsync();
    }

    protected async Task<T> Find(int id) => await _context.FindAsync<T>(id) ?? throw new KernelNotFoundException($"{typeof(T).Name} not found");
}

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
public abstract class CatalogueService<T>(DbContextKernel context) where T : class, new()
{
    protected async Task<T> Add(object model)
    {
        var row = model.Copy(new T());
        context.Add(row);
        await context.SaveChangesAsync();
        return row;
    }

    protected async Task Change(int id, object model)
    {
        model.Copy(await Find(id));
        await context.SaveChangesAsync();
    }

    protected async Task<List<V>> All<V>(Expression<Func<T, bool>> where = null) where V : new() =>
        (await context.Set<T>().Where(where ?? (x => true)).ToListAsync()).Select(x => x.Copy<V>()).ToList();

    protected async Task Remove(int id)
    {
        context.Entry(await Find(id)).Property("deleted_at").CurrentValue = DateTime.Now;
        await context.SaveChangesAsync();
    }

    protected async Task<T> Find(int id) => await context.FindAsync<T>(id) ?? throw new KernelNotFoundException($"{typeof(T).Name} not found");
}

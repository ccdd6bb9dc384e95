using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// Catalogues that outside systems also keep by ids of their own: rows found by a condition, a conflict when a
/// value is taken, and an active flag that is the soft delete (inactive rows have deleted_at set).
/// </summary>
public abstract class SyncedCatalogueService<T> : CatalogueService<T> where T : class, new()
{
    protected SyncedCatalogueService(DbContextKernel context) : base(context)
    {
    }

    protected async Task<T> FindBy(Expression<Func<T, bool>> where, bool inactive = false) =>
        await (inactive ? _context.Set<T>().IgnoreQueryFilters() : _context.Set<T>()).FirstOrDefaultAsync(where) ?? throw new KernelNotFoundException($"{typeof(T).Name} not found");

    protected async Task Free(Expression<Func<T, bool>> taken)
    {
        if (await _context.Set<T>().AnyAsync(taken)) throw new KernelConflictException($"{typeof(T).Name} already exists");
    }

    // Copies the model onto the row found, keeping the row's own key.
    protected async Task ChangeBy(Expression<Func<T, bool>> where, object model)
    {
        var row = await FindBy(where);
        var key = _context.Entry(row).Metadata.FindPrimaryKey().Properties[0].PropertyInfo;
        var id = key.GetValue(row);
        key.SetValue(model.Copy(row), id);
        await _context.SaveChangesAsync();
    }

    protected async Task SetActive(Expression<Func<T, bool>> where, bool active)
    {
        _context.Entry(await FindBy(where, true)).Property("deleted_at").CurrentValue = active ? null : DateTime.Now;
        await _context.SaveChangesAsync();
    }

    // Active and inactive rows, each with status = active.
    protected async Task<List<V>> AllWithStatus<V>(Expression<Func<T, bool>> where) where V : new() =>
        (await _context.Set<T>().IgnoreQueryFilters().Where(where).ToListAsync())
        .Select(x => { var v = x.Copy<V>(); typeof(V).GetProperty("status").SetValue(v, _context.Entry(x).Property("deleted_at").CurrentValue == null); return v; }).ToList();
}

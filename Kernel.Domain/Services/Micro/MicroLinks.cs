using System.Linq.Expressions;
using Kernel.Data;

namespace Kernel.Domain.Services.Micro;

public static class MicroLinks
{
    /// <summary>Replaces the link rows that owned selects by rows.</summary>
    public static async Task Relink<L>(this DbContextKernel context, Expression<Func<L, bool>> owned, IEnumerable<L> rows) where L : class
    {
        context.RemoveRange(context.Set<L>().Where(owned));
        context.AddRange(rows);
        await context.SaveChangesAsync();
    }
}

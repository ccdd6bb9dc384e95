/*
 * Pages an EF Core query: the requested page and size are echoed back with the query's total row
 * count and that page's rows, which are counted and fetched as two separate database queries.
 */
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Utilities
{
    /// <summary>
    /// Page requested in the query string (page from 1).
    /// </summary>
    public class IPaginationUtility
    {
        public int page { get; set; } = 1;
        public int page_size { get; set; } = 10;
    }

    public class PageResult<T>
    {
        public int page { get; set; }
        public int page_size { get; set; }
        public int total { get; set; }
        public List<T> data { get; set; }
    }

    public static class PaginationExtensions
    {
        /// <summary>
        /// Offset is (page - 1) times page_size, so page 3 of size 10 skips 30 rows and takes rows
        /// 31 to 40.
        /// </summary>
        public static async Task<PageResult<T>> ToPageResult<T>(this IQueryable<T> query, IPaginationUtility pagination) => new PageResult<T>
        {
            page = pagination.page, page_size = pagination.page_size, total = await query.CountAsync(),
            data = await query.Skip((pagination.page - 1) * pagination.page_size).Take(pagination.page_size).ToListAsync()
        };
    }
}

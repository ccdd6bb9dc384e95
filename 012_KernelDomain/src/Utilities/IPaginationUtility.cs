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
        public static PageResult<T> ToPageResult<T>(this IEnumerable<T> query, IPaginationUtility pagination)
        {
            var size = Math.Max(pagination?.page_size ?? 10, 1);
            var page = Math.Max(pagination?.page ?? 1, 1);
            var rows = query.ToList();
            return new PageResult<T> { page = page, page_size = size, total = rows.Count, data = rows.Skip((page - 1) * size).Take(size).ToList() };
        }
    }
}

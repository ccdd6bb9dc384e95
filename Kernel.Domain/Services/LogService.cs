/*
 * Records each request as a log row and pages through those rows with optional filters. Write
 * takes the user, request and response from the given HttpContext and saves at once. List composes
 * every filter member into one query before paging.
 */
using System.Security.Claims;
using Kernel.Data;
using Kernel.Domain.DTO.Security.Logs;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    public class LogService : ILogService
    {
        private readonly DbContextKernel _context;

        public LogService(DbContextKernel context)
        {
            _context = context;
        }

        public async Task Write(HttpContext httpContext, string body)
        {
            // A missing or non-numeric user claim leaves id_user at 0, which is stored as null.
            int.TryParse(httpContext.User.FindFirstValue(ClaimTypes.NameIdentifier), out var id_user);
            // Only the log row is saved, whatever the request left tracked.
            _context.ChangeTracker.Clear();
            _context.Logs.Add(new Log
            {
                id_user = id_user == 0 ? null : id_user,
                method = httpContext.Request.Method,
                path = httpContext.Request.Path + httpContext.Request.QueryString,
                body = body,
                status_code = httpContext.Response.StatusCode,
                created_at = DateTime.Now
            });
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// One page of the log, newest first; empty filter members don't filter.
        /// </summary>
        public async Task<object> List(IPaginationUtility paginator, LogFilter logFilter)
        {
            var f = logFilter ?? new LogFilter();
            // Both ends of the date range are inclusive. The path matches by substring; the other
            // members match exactly.
            var logs = _context.Logs.Where(l => (f.id_user == null || l.id_user == f.id_user) && (f.method == null || l.method == f.method)
                && (f.path == null || l.path.Contains(f.path)) && (f.status_code == null || l.status_code == f.status_code)
                && (f.from == null || l.created_at >= f.from) && (f.to == null || l.created_at <= f.to));
            return await logs.OrderByDescending(l => l.id_log)
                .Select(l => new LogViewModel { id_log = l.id_log, id_user = l.id_user, method = l.method, path = l.path, body = l.body, status_code = l.status_code, created_at = l.created_at })
                .ToPageResult(paginator);
        }
    }
}

using System.Security.Claims;
using Kernel.Data;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Security;
using Microsoft.AspNetCore.Http;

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
    }
}

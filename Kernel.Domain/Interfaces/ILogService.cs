/*
 * Request logging: Write takes the HttpContext and body text, and List returns an untyped object
 * filtered by LogFilter.
 */
using Kernel.Domain.DTO.Security.Logs;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface ILogService
    {
        Task Write(HttpContext httpContext, string body);
        Task<object> List(IPaginationUtility paginator, LogFilter logFilter);
    }
}

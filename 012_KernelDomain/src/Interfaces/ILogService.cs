using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface ILogService
    {
        Task Write(HttpContext httpContext, string body);
    }
}

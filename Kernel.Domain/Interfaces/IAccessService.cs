/*
 * Holds a current view name through a setter and a getter. It also reports missing URLs and
 * whether an HTTP request has access, both asynchronously.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface IAccessService
    {
        void SetCurrentView(string view);
        string GetCurrentView();
        Task<object> GetMissingUrls();
        Task<bool> HasAccess(HttpContext httpContext);
    }
}

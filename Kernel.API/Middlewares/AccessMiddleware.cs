/*
 * Stops requests that IAccessService rejects with an empty 403 before any later middleware or
 * controller runs; allowed requests continue unchanged.
 */
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;

namespace Kernel.API.Middlewares
{
    public class AccessMiddleware
    {
        private readonly RequestDelegate _next;

        public AccessMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        /// <summary>
        /// Taking the service as an InvokeAsync parameter resolves it per request, so it may be
        /// scoped.
        /// </summary>
        public async Task InvokeAsync(HttpContext httpContext, IAccessService accessService)
        {
            var access = await accessService.HasAccess(httpContext);
            if (!access)
            {
                httpContext.Response.StatusCode = StatusCodes.Status403Forbidden;
                return;
            }

            await _next(httpContext);
        }
    }
}

/*
 * Adds AccessMiddleware to the pipeline at the point where this extension is called.
 */
using Microsoft.AspNetCore.Builder;

namespace Kernel.API.Middlewares
{

    public static class AccessMiddlewareExtensions
    {

        public static IApplicationBuilder UseAccessMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<AccessMiddleware>();
        }
    }
}

/*
 * Adds LogMiddleware to the pipeline at the point where this extension is called.
 */
using Microsoft.AspNetCore.Builder;

namespace Kernel.API.Middlewares
{

    public static class LogMiddlewareExtensions
    {
        public static IApplicationBuilder UseLogMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<LogMiddleware>();
        }
    }
}

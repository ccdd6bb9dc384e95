/*
 * Captures each request body as text, runs the rest of the pipeline, then hands the context and
 * body to ILogService.
 */
using System.Threading.Tasks;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;

namespace Kernel.API.Middlewares
{
    public class LogMiddleware
    {
        private readonly RequestDelegate _next;

        public LogMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext httpContext, ILogService logService)
        {
            string body = null;
           
            try
            {
                var request = httpContext.Request;

                // Buffering, the leaveOpen reader and the reset to position 0 let model binding
                // read the body again; a read failure leaves body null.
                request.EnableBuffering();
                using var reader = new StreamReader(request.Body, System.Text.Encoding.UTF8, false, 1024, true);
                body = await reader.ReadToEndAsync();
                request.Body.Position = 0;
            }
            catch (Exception)
            {
            }

            await _next(httpContext);

            // Runs only after the response is produced, and is skipped when a later component
            // throws.
            await logService.Write(httpContext, body);
        }
    }
}

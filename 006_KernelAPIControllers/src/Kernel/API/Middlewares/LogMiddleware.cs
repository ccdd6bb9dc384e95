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

                request.EnableBuffering();
                var buffer = new byte[Convert.ToInt32(request.ContentLength)];
                await request.Body.ReadAsync(buffer, 0, buffer.Length);
                body = System.Text.Encoding.UTF8.GetString(buffer);
                request.Body.Position = 0;
            }
            catch (Exception)
            {
            }

            await _next(httpContext);

            await logService.Write(httpContext, body);
        }
    }
}

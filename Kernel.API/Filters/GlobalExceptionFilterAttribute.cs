/*
 * Turns exceptions escaping controller actions into JSON KernelResultError responses. The four
 * known domain exception types map to 403, 409 or 404 and carry their own messages. Any other
 * exception is logged as critical and returned as 500.
 */
using Kernel.API.DTO;
using Kernel.Domain.Exceptions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;

namespace Kernel.API.Filters
{
    public class GlobalExceptionFilterAttribute : ExceptionFilterAttribute
    {
        private ILogger<GlobalExceptionFilterAttribute> logger;

        public GlobalExceptionFilterAttribute(ILogger<GlobalExceptionFilterAttribute> logger)
        {
            this.logger = logger;
        }

        public override void OnException(ExceptionContext context)
        {
            context.HttpContext.Response.ContentType = "application/json";

            // A fresh tracking id per failure goes into the body; only the 500 path also logs it,
            // so 4xx tracking ids appear nowhere in the logs.
            var id = Guid.NewGuid();

            switch (context.Exception)
            {
                // Authentication failures get 403 here, the same code as KernelForbiddenException,
                // not 401.
                case KernelAuthenticationException ex:
                    context.HttpContext.Response.StatusCode = 403;
                    context.Result = new JsonResult(new KernelResultError() { TrackId = id, Code = 403, Msg = ex.Message });
                    break;

                case KernelConflictException ex:
                    context.HttpContext.Response.StatusCode = 409;
                    context.Result = new JsonResult(new KernelResultError() { TrackId = id, Code = 409, Msg = ex.Message });
                    break;

                case KernelForbiddenException ex:
                    context.HttpContext.Response.StatusCode = 403;
                    context.Result = new JsonResult(new KernelResultError() { TrackId = id, Code = 403, Msg = ex.Message });
                    break;

                case KernelNotFoundException ex:
                    context.HttpContext.Response.StatusCode = 404;
                    context.Result = new JsonResult(new KernelResultError() { TrackId = id, Code = 404, Msg = ex.Message });
                    break;

                // Unknown exceptions still send their own Message to the client; the log entry
                // holds the full exception under the matching tracking id for lookup.
                default:
                    logger.LogCritical(context.Exception, "TRACKID: " + id.ToString());
                    context.HttpContext.Response.StatusCode = 500;
                    context.Result = new JsonResult(new KernelResultError() { TrackId = id, Code = 500, Msg = context.Exception.Message});
                    break;

            }
        }
    }
}

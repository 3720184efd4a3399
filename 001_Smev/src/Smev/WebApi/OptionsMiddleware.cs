/*
 * Answers every OPTIONS request with 200 and wildcard CORS headers, and hands every other method
 * to the next component unchanged.
 */
using Microsoft.AspNetCore.Http;

namespace Smev.WebApi
{
    /// <summary>
    /// Отвечает на предварительные запросы OPTIONS, не передавая их дальше.
    /// </summary>
    public class OptionsMiddleware
    {
        private readonly RequestDelegate _next;

        public OptionsMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public Task InvokeAsync(HttpContext context)
        {
            // Non-OPTIONS requests return the next delegate's task directly, so the method needs
            // no async state machine.
            if (!HttpMethods.IsOptions(context.Request.Method))
                return _next(context);

            context.Response.Headers["Access-Control-Allow-Origin"] = "*";
            context.Response.Headers["Access-Control-Allow-Headers"] = "*";
            context.Response.Headers["Access-Control-Allow-Methods"] = "GET, POST, PUT, DELETE, OPTIONS";
            context.Response.StatusCode = StatusCodes.Status200OK;
            // The next delegate is never called on this path, so no later middleware or endpoint
            // sees a preflight request.
            return Task.CompletedTask;
        }
    }
}

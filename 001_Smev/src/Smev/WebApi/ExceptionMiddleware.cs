/*
 * Wraps the rest of the request pipeline so that any exception thrown further down becomes a 500
 * response whose plain-text body is only the exception message.
 */
using Microsoft.AspNetCore.Http;

namespace Smev.WebApi
{
    /// <summary>
    /// Необработанное исключение запроса становится ответом 500 с текстом исключения.
    /// </summary>
    public class ExceptionMiddleware
    {
        private readonly RequestDelegate _next;

        public ExceptionMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            try
            {
                // Only exceptions thrown inside this call are caught, so components registered
                // before this middleware are not covered.
                await _next(context);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                context.Response.ContentType = "text/plain; charset=utf-8";
                // The dashboard test reads this body back, so the message text itself is what
                // callers see.
                await context.Response.WriteAsync(ex.Message);
            }
        }
    }
}

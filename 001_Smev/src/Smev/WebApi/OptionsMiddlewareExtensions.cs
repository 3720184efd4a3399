/*
 * Adds OptionsMiddleware to the request pipeline through one extension method on the application
 * builder.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;


namespace Smev.WebApi
{
    public static class OptionsMiddlewareExtensions
    {
        public static IApplicationBuilder UseOptions(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<OptionsMiddleware>();
        }
    }
}

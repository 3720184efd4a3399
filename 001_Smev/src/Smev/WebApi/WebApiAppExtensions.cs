/*
 * Registers a default CORS policy open to any origin, header and method, then adds routing, CORS
 * and controller endpoints to the pipeline in two separate steps.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Smev.WebApi;

/// <summary>
/// CORS, маршрутизация и конечные точки веб-API.
/// </summary>
public static class WebApiAppExtensions
{
    /// <summary>
    /// Разрешает запросы с любого источника.
    /// </summary>
    public static IServiceCollection ConfigureWebApiCors(this IServiceCollection services)
    {
        return services.AddCors(options =>
            options.AddDefaultPolicy(policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
    }

    public static IApplicationBuilder UseWebApiRouting(this IApplicationBuilder app)
    {
        app.UseRouting();
        // UseCors sits after UseRouting so the default policy applies to routed endpoints, and
        // UseWebApiEndpoints has to be called after this method.
        return app.UseCors();
    }

    public static IApplicationBuilder UseWebApiEndpoints(this IApplicationBuilder app)
    {
        return app.UseEndpoints(endpoints => endpoints.MapControllers());
    }
}

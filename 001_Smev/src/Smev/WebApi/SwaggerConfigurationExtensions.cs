/*
 * Sets up Swagger. ConfigureSwaggerServices registers a generator for one "v1" document with XML
 * comments and annotations. UseSwaggerExtension serves that document in OpenAPI 2.0 form, plus a
 * UI that reads it from /swagger/v1/swagger.json, where v1 must match the name given to
 * SwaggerDoc.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Smev.WebApi
{
    public static class SwaggerConfigurationExtensions
    {
        private static void configureSwaggerServices(SwaggerGenOptions options)
        {
            options.SwaggerDoc("v1", new OpenApiInfo { Title = "SMEV Web API", Version = "v1" } );
            // Looks for a same-named .xml file beside each .dll in the base directory; assemblies
            // without one add no descriptions.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(x => x.EndsWith(".dll")))
            {
                var xmlFile = $"{Path.GetFileNameWithoutExtension(file)}.xml";
                var xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlFile);
                if (File.Exists(xmlPath))
                {
                    // The true argument also uses controller class comments as tag descriptions.
                    options.IncludeXmlComments(xmlPath, true);
                }
            }
            options.EnableAnnotations();
        }
    
        public static IApplicationBuilder UseSwaggerExtension(this IApplicationBuilder app)
        {
            app.UseSwagger(c =>
            {
                c.SerializeAsV2 = true;
            });
            app.UseSwaggerUI(c =>
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "SMEV Web API V1"));

            return app;
        }

        public static IWebHostBuilder ConfigureSwaggerServices(this IWebHostBuilder hostBuilder)
        {
            hostBuilder.ConfigureServices((context, services) => services.AddSwaggerGen(configureSwaggerServices));
            return hostBuilder;
        }
    }
}

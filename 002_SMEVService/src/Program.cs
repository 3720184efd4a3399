/*
 * Entry point that builds one generic host running AppService and an ASP.NET Core web API
 * together. Settings are read twice. A first, separate read of appsettings.json beside the
 * executable, environment variables and command-line arguments supplies only the log folder and
 * listen URL, which are needed before the host exists. The host then reads its own configuration
 * for everything else. Under the Windows service manager SmevServiceLifetime drives AppService.
 * Otherwise AppService is registered as an ordinary hosted service.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Profiles;
using Serilog;
using Smev.Server;
using Smev.Server.Quartz;
using Smev.WebApi;

namespace SMEVService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        /// <summary>
        /// Корень содержимого — каталог программы: там SettingsService пишет appsettings.json, который читает хост.
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            var configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: true)
                .AddEnvironmentVariables()
                .AddCommandLine(args)
                .Build();
            // A missing section yields a default SmevConfig instead of null. With LogPath null,
            // logs go to a relative Logs folder, one file per day.
            var smevConfig = configuration.GetSection("Configuration:SmevConfig").Get<SmevConfig>() ?? new SmevConfig();

            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureLogging(logging => logging.AddSerilog(new LoggerConfiguration()
                    .MinimumLevel.Information()
                    .WriteTo.Async(x => x.File(Path.Combine(smevConfig.LogPath ?? "Logs", "smev-.log"), rollingInterval: RollingInterval.Day))
                    .CreateLogger(), dispose: true))
                .ConfigureServices((context, services) =>
                {
                    // Bound through options, so Starter's IOptionsMonitor sees the host
                    // configuration, including command-line overrides such as those ProgramHost
                    // passes.
                    services.Configure<Configuration>(context.Configuration.GetSection("Configuration"));
                    services.AddAutoMapper(typeof(ConfigurationProfile).Assembly);
                    services.AddQuartzService(context.Configuration);
                    // A singleton, so the hosted-service registration and SmevServiceLifetime
                    // resolve the same instance; the branch makes sure only one of the two paths
                    // starts it.
                    services.AddSingleton<AppService>();
                    if (WindowsServiceHelpers.IsWindowsService())
                        services.AddSingleton<IHostLifetime, SmevServiceLifetime>();
                    else
                        services.AddHostedService(provider => provider.GetRequiredService<AppService>());
                })
                .ConfigureWebHostDefaults(webBuilder => webBuilder
                    .ConfigureServices((context, services) => services.ConfigureWebApiHostServices(context.Configuration))
                    .ConfigureSwaggerServices()
                    .ConfigureUrlListen(smevConfig.Host)
                    .Configure(app => app.UseOptions().ConfigureWebApiApp()));
        }
    }
}

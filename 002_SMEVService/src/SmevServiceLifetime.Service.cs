/*
 * Windows service lifetime that starts and stops the shared AppService synchronously inside the
 * service's start and stop callbacks, before calling the base handlers.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace SMEVService
{
    /// <summary>
    /// Служба Windows запускает и останавливает AppService вместе с собой.
    /// </summary>
    public partial class SmevServiceLifetime
    {
        public SmevServiceLifetime(AppService service, IHostEnvironment environment, IHostApplicationLifetime applicationLifetime,
            ILoggerFactory loggerFactory, IOptions<HostOptions> optionsAccessor, IOptions<WindowsServiceLifetimeOptions> windowsServiceOptionsAccessor)
            : base(environment, applicationLifetime, loggerFactory, optionsAccessor, windowsServiceOptionsAccessor)
        {
            _service = service;
        }

        protected override void OnStart(string[] args)
        {
            // Blocks until Starter.Start has finished, so the base start handler runs only once
            // the server part is up.
            _service.StartAsync(CancellationToken.None).GetAwaiter().GetResult();
            base.OnStart(args);
        }

        protected override void OnStop()
        {
            // Stopping gets no cancellation token and is awaited synchronously, so the base stop
            // handler runs only after the actor system has been stopped.
            _service.StopAsync(CancellationToken.None).GetAwaiter().GetResult();
            base.OnStop();
        }
    }
}

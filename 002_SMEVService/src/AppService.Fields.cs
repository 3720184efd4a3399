using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;
namespace SMEVService
{
    public partial class AppService : IHostedService, IDisposable
    {
        /// <summary>
        /// Logger injected for this hosted service; the host builds it on the Serilog-based logging
        /// pipeline.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Monitor rather than a snapshot, so changes in the watched configuration can be read
        /// after the service starts.
        /// </summary>
        private readonly IOptionsMonitor<Configuration> _smevConfig;
        private Task _executingTask;
        /// <summary>
        /// Holds the Starter so the same instance can be stopped when the service stops.
        /// </summary>
        private Starter starter;

        // Create a new CancellationTokenSource type to be able to cancel the execution later
        private readonly CancellationTokenSource _stoppingCts = new CancellationTokenSource();

    }
}

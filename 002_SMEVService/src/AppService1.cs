using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using SMEVService;
using Serilog;
using Serilog.Sinks.File;
using Microsoft.Extensions.Hosting.WindowsServices;
using Smev.Server;
using Microsoft.Extensions.DependencyModel;
using Serilog.Extensions.Logging;
using Serilog.Sinks.Async;
namespace SMEVService
{
    public partial class AppService : IHostedService, IDisposable
    {
        /// <summary>
        /// Logger injected for this hosted service; the host builds it on the logging pipeline,
        /// which the usings show is Serilog-based.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// Monitor rather than a snapshot, so changes in the watched configuration can be read
        /// after the service starts.
        /// </summary>
        private readonly IOptionsMonitor<Configuration> _smevConfig;
        private System.Threading.Tasks.Task _executingTask;
        /// <summary>
        /// Holds the Starter so the same instance can be stopped when the service stops.
        /// </summary>
        private Starter starter;

        // Create a new CancellationTokenSource type to be able to cancel the execution later
        private readonly CancellationTokenSource _stoppingCts = new CancellationTokenSource();

    }
}

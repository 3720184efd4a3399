/*
 * Hosted service that creates a Starter on start, runs its Start on a thread-pool task, and stops
 * it through the same Starter on shutdown; Program drives it either as a plain hosted service or
 * through SmevServiceLifetime.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;

namespace SMEVService
{
    public partial class AppService
    {
        public AppService(ILogger<AppService> logger, IOptionsMonitor<Configuration> smevConfig)
        {
            _logger = logger;
            _smevConfig = smevConfig;
        }

        /// <summary>
        /// Хост ждёт, пока Starter запустит серверную часть.
        /// </summary>
        public Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Запуск службы");
            starter = new Starter(_smevConfig, _logger);
            // The returned task completes only when Starter.Start returns, so the caller waits
            // until storage, folders and actors are ready.
            _executingTask = Task.Run(starter.Start, _stoppingCts.Token);
            return _executingTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _stoppingCts.Cancel();
            // starter is still null if StopAsync runs before StartAsync, and then nothing is
            // stopped.
            starter?.Stop(cancellationToken);
            _logger.LogInformation("Служба остановлена");
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _stoppingCts.Dispose();
        }
    }
}

/*
 * Hosted background service that, once SMEV declarations are loaded, waits the configured interval
 * and then starts a processing pass. Each pass channels the waiting requests to SmevProcessor and
 * hands the resulting channel to the SMEV 3 engine. A shared cancellation source ties loops and
 * passes together. A configuration change or StopAsync cancels it, and OnChange starts a
 * replacement loop that is tracked in a shared registry while it runs.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;
using Smev.Server.Listener;
using Smev.Server.Models;
using Smev.Server.Shared.Models.Tasks;

namespace Workers
{
    public class SmevRequestWorker : BackgroundService
    {
        private readonly ILogger<SmevRequestWorker> _logger;
        private readonly IOptionsMonitor<Configuration> _smevRequestWaitingConfig;
        /// <summary>
        /// Replaced on each configuration change. Work reads the instance current when it starts,
        /// so cancelling one stops only the work begun under it.
        /// </summary>
        private CancellationTokenSource _source = new CancellationTokenSource();

        public SmevRequestWorker(ILogger<SmevRequestWorker> logger,
            IOptionsMonitor<Configuration> smevRequestWaitingConfig)
        {
            _logger = logger;
            _smevRequestWaitingConfig = smevRequestWaitingConfig;
            // Each configuration change cancels the running loop and starts a new ExecuteAsync loop
            // on a fresh source.
            _smevRequestWaitingConfig.OnChange(_ =>
            {
                _logger.LogInformation(
                    "Конфигурационный файл был изменен. Запускаем работу с новыми настройками");
                _source.Cancel();
                _source = new CancellationTokenSource();
                // This loop is not awaited. The host-started loop ends because its linked source
                // includes the token just cancelled.
                var executionTask = ExecuteAsync(_source.Token);
                var id = Guid.NewGuid();
                ConsumerMessageControlQueueHolder.RequestQueues.TryAdd(id, (executionTask, _source.Token));

                // ContinueWith runs however the loop ends, cancellation included, so the registry
                // entry is removed.
                executionTask.ContinueWith(delegate
                    {
                        ConsumerMessageControlQueueHolder.RequestQueues.TryRemove(id, out _);
                    });
            });
        }

        /// <summary>
        /// This constructor leaves the logger and options unset and registers no change handler.
        /// </summary>
        public SmevRequestWorker()
        {
        }

        public override async Task StartAsync(CancellationToken cancellationToken)
        {
            await base.StartAsync(cancellationToken);
        }

        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            // Cancelling the shared source first stops loops started by OnChange, which
            // base.StopAsync does not track.
            _source.Cancel();
            await base.StopAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // The loop ends on host shutdown or when the source it started with is cancelled; with
            // no declarations loaded it checks again every second.
            using var source = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _source.Token);
            do
            {
                // Task.Delay throws once the linked token is cancelled, so a loop usually ends by
                // that exception rather than by the while test.
                if (Configuration.SmevDeclarations != null)
                {
                    // RequestInterval is in minutes, e.g. 5 gives a five-minute wait before each
                    // pass.
                    await Task.Delay(new TimeSpan(0, Configuration.SmevDeclarations.RequestInterval, 0), source.Token);
                    ProcessRequests(cancellationToken);
                }
                else
                    await Task.Delay(TimeSpan.FromSeconds(1), source.Token);
            } while (!source.IsCancellationRequested);
        }

        public void ProcessRequests(CancellationToken cancellationToken)
        {
            // Each pass builds a new channel from the current waiting list, and all three stages
            // use the current shared token.
            var outputChannel = ConsumerListener(_source.Token);
            var inputChannel =
                SmevProcessor.StartListenConsumerMessages(Configuration.SmevDeclarations, outputChannel, _source.Token);

            SmevEngine.Smev3.ListenAppDataAsync(Configuration.SmevDeclarations, inputChannel, _source.Token);
        }

        private static ChannelReader<SmevThreadInfo> ConsumerListener(CancellationToken cancellationToken)
        {
            // The channel is unbounded, so writes never wait for a reader.
            var outputChannel = Channel.CreateUnbounded<SmevThreadInfo>();

            // Each waiting item is written once; the async lambdas are not awaited.
            RequestWaiting.ForEach(async x =>
                await outputChannel.Writer.WriteAsync(x, cancellationToken).ConfigureAwait(false));

            return outputChannel;
        }
    }
}

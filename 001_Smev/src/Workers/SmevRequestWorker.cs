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
        private CancellationTokenSource _source = new CancellationTokenSource();

        public SmevRequestWorker(ILogger<SmevRequestWorker> logger,
            IOptionsMonitor<Configuration> smevRequestWaitingConfig)
        {
            _logger = logger;
            _smevRequestWaitingConfig = smevRequestWaitingConfig;
            // Each configuration change starts one more ExecuteAsync loop on the shared token;
            // earlier loops keep running.
            _smevRequestWaitingConfig.OnChange(_ =>
            {
                _logger.LogInformation(
                    "Конфигурационный файл был изменен. Запускаем работу с новыми настройками");
                var executionTask = ExecuteAsync(_source.Token);
                var id = Guid.NewGuid();
                var item = (executionTask, _source.Token);
                // The running task is registered under a new id so it can be tracked while alive.
                ConsumerMessageControlQueueHolder.RequestQueues.TryAdd(id, item);

                // Removing the entry on completion keeps the holder from growing with finished
                // loops.
                item.Item1.ContinueWith(delegate
                    {
                        ConsumerMessageControlQueueHolder.RequestQueues.TryRemove(id, out _);
                    });
            });
        }

        /// <summary>
        /// Leaves the logger and options unset; ExecuteAsync and ProcessRequests do not touch them.
        /// </summary>
        public SmevRequestWorker()
        {
        }

        public override async Task StartAsync(CancellationToken cancellationToken)
        {
            await base.StartAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // With no declarations loaded the loop spins without delay until the source is
            // cancelled.
            do
            {
                if (Configuration.SmevDeclarations != null)
                {
                    // RequestInterval is in minutes, e.g. 5 gives a five-minute wait before each
                    // pass; waiting on _source.Token means host shutdown does not end the wait.
                    await Task.Delay(new TimeSpan(0, Configuration.SmevDeclarations.RequestInterval, 0), _source.Token);
                    ProcessRequests(cancellationToken);
                }
            } while (!_source.IsCancellationRequested);
        }

        public void ProcessRequests(CancellationToken cancellationToken)
        {
            // Every stage runs on _source.Token, not the passed token, so one Cancel on the source
            // stops them all.
            var outputChannel = ConsumerListener(_source.Token);
            var inputChannel =
                SmevProcessor.StartListenConsumerMessages(Configuration.SmevDeclarations, outputChannel, _source.Token);

            SmevEngine.Smev3.ListenAppDataAsync(Configuration.SmevDeclarations, inputChannel, _source.Token);
        }

        private static ChannelReader<SmevThreadInfo> ConsumerListener(CancellationToken cancellationToken)
        {
            var outputChannel = Channel.CreateUnbounded<SmevThreadInfo>();

            // ForEach runs once per counted item, so each waiting item is written Count times
            // over; the async lambdas are not awaited.
            for (int i = 0; i < RequestWaiting.Count(Configuration.SmevDeclarations); i++)
                RequestWaiting.ForEach(async x =>
                    await outputChannel.Writer.WriteAsync(x, cancellationToken).ConfigureAwait(false));

            return outputChannel;
        }
    }
}

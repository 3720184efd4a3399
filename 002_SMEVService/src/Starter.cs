/*
 * Brings the server part up in a fixed order. First the shared logger is handed to the static
 * helpers. Then request storage is initialised and old requests restored, then provider and
 * consumer folders are loaded, and only then the actor system starts. Stop touches only the actor
 * system.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;
using Smev.Server.Actors;
using Smev.Server.Trees.Folders;

namespace SMEVService
{
    /// <summary>
    /// Запуск и остановка серверной части: хранилище запросов, очереди и система акторов.
    /// </summary>
    public class Starter
    {
        private readonly IOptionsMonitor<Configuration> _config;
        private readonly ILogger _logger;
        private SmevActorSystem _actorSystem;

        public Starter(IOptionsMonitor<Configuration> config, ILogger logger)
        {
            _config = config;
            _logger = logger;
        }

        public void Start()
        {
            // Loggers are set before Init so that anything logged during initialisation and
            // restore has somewhere to go.
            StorageHelper.Logger = _logger;
            SmevActorSystem.Logger = _logger;
            ProfilerLogHandler.Logger = _logger;

            StorageHelper.Init(_config);
            StorageHelper.RestoreOldRequests();

            // CurrentValue is read once, so later option changes do not reach folders or the actor
            // system already started.
            var configuration = _config.CurrentValue;
            FolderManager.Load(configuration.ProvidersList.Concat(configuration.ConsumersList));

            _actorSystem = new SmevActorSystem(configuration.SmevConfig);
            _actorSystem.Start();
        }

        public void Stop(CancellationToken cancellationToken)
        {
            // _actorSystem is null when Start never got that far, and then nothing is stopped.
            _actorSystem?.Stop(cancellationToken);
        }
    }
}

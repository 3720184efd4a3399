namespace Smev.Server.Quartz.Jobs
{
    using global::Quartz;
    using Microsoft.Extensions.Logging;
    using Smev.Server.Lifecycle;

    /// <summary>
    /// Задача по архивации временных файлов.
    /// </summary>
    public class ArchiveFilesJob : IJob
    {
        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILogger<ArchiveFilesJob> _logger;

        /// <summary>
        /// Сервис для работы с архивом файлов сообщений.
        /// </summary>
        private IStartable _archiveStorageFolderService;

        /// <summary>
        /// Ключ задачи.
        /// </summary>
        public static readonly JobKey Key = new ("ArchiveSavedFiles");

        /// <summary>
        /// Конструктор для <see cref="ArchiveFilesJob"/>.
        /// </summary>
        /// <param name="archiveStorageFolderService">Сервис для работы с временными файлами.</param>
        /// <param name="logger">Логгер.</param>
        public ArchiveFilesJob(IStartable archiveStorageFolderService, ILogger<ArchiveFilesJob> logger)
        {
            _archiveStorageFolderService = archiveStorageFolderService;
            _logger = logger;
        }

        /// <inheritdoc cref="IJob"/>
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Runs synchronously on the Quartz worker thread, so the returned task is already
                // complete once archiving ends.
                _archiveStorageFolderService.Start();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed so that Quartz sees a normal completion
                // and the trigger keeps firing on its schedule.
                _logger.LogError($"При архивации временных файлов произошла ошибка: {ex}");
            }

            return Task.CompletedTask;
        }
    }
}

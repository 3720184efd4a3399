/*
 * Exposes the shared static `Listener.ThreadList` registry to callers. Reading it builds a fresh
 * snapshot list of `ThreadItem` entries. Stopping an entry removes it and cancels its token. Both
 * methods work directly on that one registry, so no call order is needed, and a stopped entry no
 * longer appears in later reads.
 */
namespace Monitoring
{
    using Microsoft.Extensions.Logging;
    using Smev.Server;
    using System.Collections.Generic;
    using ThreadModels;

    /// <summary>
    /// Контроллер для потоков работы с СМЭВ сервисами.
    /// </summary>
    public class ThreadMonitorService
    {
        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILogger<ThreadMonitorService> _logger;

        /// <summary>
        /// Конструктор ThreadMonitorService.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        public ThreadMonitorService(ILogger<ThreadMonitorService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Получить список задач.
        /// </summary>
        /// <returns>Список параметров задачи.</returns>
        public List<ThreadItem> GetAllThreads()
        {
            var result = new List<ThreadItem>();

            foreach (var item in Listener.ThreadList)
            {
                ThreadItem threadItem = new ThreadItem();
                threadItem.Id = item.Key;
                // Status is only ever `Running` or `Canceled`, chosen from the `Stopped` flag, and
                // is sent as the `TaskStatus` enum name string.
                threadItem.Status = item.Value.Stopped ? TaskStatus.Canceled.ToString() : TaskStatus.Running.ToString();
                // `DataKind` stays null when either `DataKindInfo` or its `Name` is null.
                threadItem.DataKind = item.Value.DataKindInfo?.Name?.ToPascalCase();

                result.Add(threadItem);
            }

            _logger.LogCritical("test GetAllTask");
            return result;
        }

        /// <summary>
        /// Останавливает отдельный поток.
        /// </summary>
        /// <param name="threadItem">Параметры задачи.</param>
        public void StopThread(ThreadItem threadItem)
        {
            // The entry is removed before its token is cancelled, so it disappears from
            // `GetAllThreads` at once. An unknown Id leaves `smevThreadInfo` null, and the method
            // returns without doing anything.
            Listener.ThreadList.TryRemove(threadItem.Id, out SmevThreadInfo? smevThreadInfo);
            var tokenSource = smevThreadInfo?.TokenSource;
            if (tokenSource is null)
                return;

            tokenSource.Cancel();
        }
    }
}

using System;
using System.Collections.Concurrent;

namespace Smev.Server
{
    /// <summary>
    /// Реестр запущенных потоков обмена.
    /// </summary>
    public static class Listener
    {
        /// <summary>
        /// Запущенные потоки по их ключу.
        /// </summary>
        public static ConcurrentDictionary<Guid, SmevThreadInfo> ThreadList = new ConcurrentDictionary<Guid, SmevThreadInfo>();
    }
}

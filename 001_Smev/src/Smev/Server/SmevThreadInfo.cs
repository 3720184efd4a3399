using System;
using System.Threading;

namespace Smev.Server
{
    /// <summary>
    /// Информация о запущенном потоке обмена со СМЭВ.
    /// </summary>
    public class SmevThreadInfo
    {
        /// <summary>
        /// Ключ потока в Listener.ThreadList.
        /// </summary>
        public Guid Key { get; set; }

        /// <summary>
        /// Вид сведений, который обрабатывает поток.
        /// </summary>
        public DataKindInfo DataKindInfo { get; set; }

        /// <summary>
        /// Вид потока.
        /// </summary>
        public SmevThreadType Type { get; set; }

        /// <summary>
        /// Поток остановлен.
        /// </summary>
        public bool Stopped { get; set; }

        /// <summary>
        /// Сообщение, которое обрабатывает поток.
        /// </summary>
        public ISingleMessage SingleMessage { get; set; }

        /// <summary>
        /// Источник отмены потока.
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }
    }
}

namespace Smev.Server.Models
{
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Сообщение.
    /// </summary>
    class ConsumerMessage
    {
        /// <summary>
        /// Уровень сообщения.
        /// </summary>
        public LogLevel logLevel { get;  set; }
        /// <summary>
        /// Сообщение.
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// Заголовок.
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// Нужно ли отправлять akka сообщение.
        /// </summary>
        public bool needAkkaMessage { get; set; }
    }
}

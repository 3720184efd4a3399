namespace Smev.Server.Models
{
    using Smev.Server.Interfaces;

    /// <summary>
    /// Трейс мессендж.
    /// </summary>
    public class TraceRow : IUIEvent
    {
        /// <summary>
        /// Ключ.
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// Тип трейса.
        /// </summary>
        public string traceType { get; set; }

        /// <summary>
        /// Тип сообщения.
        /// </summary>
        public string messageType { get; set; }

        /// <summary>
        /// Действие.
        /// </summary>
        public string action { get; set; }

        /// <summary>
        /// Текст.
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// Компонент UI.
        /// </summary>
        public UIType uiType => UIType.Trace;

        /// <summary>
        /// Когда был получен трейс.
        /// </summary>
        public string time { get; set; } = DateTime.Now.ToString("HH:mm:ss");
    }
}

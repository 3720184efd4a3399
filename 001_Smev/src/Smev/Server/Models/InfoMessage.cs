namespace Smev.Server.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Smev.Server.Interfaces;

    /// <summary>
    /// Уведомление для журнала.
    /// </summary>
    public class InfoMessage : IUIEvent
    {
        /// <summary>
        /// ID.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Тип сообщения.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType type { get; set; }

        /// <summary>
        /// Наименование.
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// Компонент UI.
        /// </summary>
        public UIType uiType => UIType.Message;

        /// <summary>
        /// Когда было отправлено сообщение.
        /// </summary>
        public string time { get; set; } = DateTime.Now.ToString("HH:mm:ss");

        /// <summary>
        /// Когда было отправлено сообщение.
        /// </summary>
        public DateTime date { get; set; } = DateTime.Now;
    }
}

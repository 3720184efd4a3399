namespace Smev.Server.Models.Controllers
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Конфигурация очереди СМЭВ.
    /// </summary>
    public class QueueConfigDto
    {
        /// <summary>
        /// Наименование очереди.
        /// </summary>
        [Required(ErrorMessage = "Не указано наименование очереди.")]
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина имени")]
        public string? Name { get; set; }

        /// <summary>
        /// Версия.
        /// </summary>
        [StringLength(10, MinimumLength = 1, ErrorMessage = "Недопустимая длина версии взаимодействия")]
        public string Version { get; set; } = "3.1.1";

        /// <summary>
        /// Имя кофигурации WCF для клиента.
        /// </summary>
        public string EndpointName { get; set; } = "SMEVMessageExchangeEndpoint";

        /// <summary>
        /// Вид сведения.
        /// </summary>
        [Required(ErrorMessage = "Не указан вид сведений.")]
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина вида сведений")]
        public string? RequestRoot { get; set; }

        /// <summary>
        /// Вид сведения ответных сообщений по СМЭВ.
        /// </summary>
        [Required(ErrorMessage = "Не указан вид сведений ответных сообщений по СМЭВ.")]
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина вида сведений ответных сообщений по СМЭВ")]
        public string? ResponseRoot { get; set; }

        /// <summary>
        /// Namespace URI.
        /// </summary>
        [Required(ErrorMessage = "Не указано URI.")]
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина URI")]
        public string? NamespaceURI { get; set; }

        /// <summary>
        /// Паузы между запросами к СМЭВ и директориям.
        /// </summary>
        /// <remarks>В миллисекундах.</remarks>
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина строки указывающей перерывы между запросами к СМЭВ и директориям в милисекундах")]
        public string? TimeOut { get; set; }

        /// <summary>
        /// Директория для отправки сообщений.
        /// </summary>
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина директории для отправки сообщений")]
        public string? OutputPath { get; set; }

        /// <summary>
        /// Префикс для имени файла сообщения.
        /// </summary>
        [Required(ErrorMessage = "Не указан префикс для имени файла сообщения.")]
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина префикса для имени файла сообщения")]
        public string? FilePrefix { get; set; }

        /// <summary>
        /// Имя файла шаблона ответа.
        /// </summary>
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина имени шаблона ответа")]
        public string? ReplyTemplate { get; set; }

        /// <summary>
        /// Путь до хранимых файлов состояния обработки пакета/потока.
        /// </summary>
        [StringLength(200, MinimumLength = 1, ErrorMessage = "Недопустимая длина пути для сохранения файлов состояния обработки пакета/потока")]
        public string? MessageStatePath { get; set; }
    }
}

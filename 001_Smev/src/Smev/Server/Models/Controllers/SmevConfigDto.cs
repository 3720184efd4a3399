#pragma warning disable 1591

namespace Smev.Server.Models.Controllers
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Конфигурация СМЭВ взаимодействия.
    /// </summary>
    public class SmevConfigDto
    {
        /// <summary>
        /// Хранилище сертификата.
        /// </summary>
        [Required(ErrorMessage = "Не указано хранилище сертификата.")]
        public string? ConsumerSigningStore { get; set; }

        /// <summary>
        /// Отпечаток сертификата.
        /// </summary>
        [Required(ErrorMessage = "Не указан отпечаток сертификата.")]
        public string? ConsumerSigningThumbprint { get; set; }

        /// <summary>
        /// Путь директории ввода.
        /// </summary>
        [Required(ErrorMessage = "Не указан путь директории ввода.")]
        [StringLength(200, MinimumLength = 1)]
        public string? InputPath { get; set; }

        /// <summary>
        /// Путь директории вывода.
        /// </summary>
        [Required(ErrorMessage = "Не указан путь директории вывода.")]
        [StringLength(200, MinimumLength = 1)]
        public string? OutputPath { get; set; }

        /// <summary>
        /// Путь директории ошибок.
        /// </summary>
        [StringLength(200, MinimumLength = 1)]
        public string? ErrorsPath { get; set; }

        /// <summary>
        /// Путь директории логов.
        /// </summary>
        [StringLength(200, MinimumLength = 1)]
        public string? LogPath { get; set; }

        /// <summary>
        /// Путь файлового хранилища.
        /// </summary>
        [StringLength(200, MinimumLength = 1)]
        public string? StorageFolderPath { get; set; }

        /// <summary>
        /// Путь хранилища архива.
        /// </summary>
        [StringLength(200, MinimumLength = 1)]
        public string? StorageArchivePath { get; set; }

        /// <summary>
        /// Адрес ftp.
        /// </summary>
        public string? FtpAddress { get; set; }

        /// <summary>
        /// Адрес веб-API сервиса.
        /// </summary>
        public string? Host { get; set; }

        /// <summary>
        /// Строка подключения к базе сообщений.
        /// </summary>
        public string? ConnectionString { get; set; }

        /// <summary>
        /// Паузы между запросами к СМЭВ и директориям.
        /// </summary>
        /// <remarks>В миллисекундах.</remarks>
        public int? FolderTimeOut { get; set; } = 3000;

        /// <summary>
        /// Время повторного выполнения запроса к СМЭВ, если произошла ошибка.
        /// </summary>
        /// <remarks>В миллисекундах.</remarks>
        public int? ExceptionTimeout { get; set; } = 0;

        /// <summary>
        /// Кол-во сообщений единовременно отправляемых по стриму на разбор.
        /// </summary>
        public int? ChannelFileCapacity { get; set; } = 10;

        /// <summary>
        /// Кол-во потоков параллельного разбора сообщений.
        /// </summary>
        public int? ThreadsParseQuque { get; set; } = 5;

        /// <summary>
        /// Таймаут между проверками(в секундах) разбора сообщений.
        /// </summary>
        public int? WaitingParseQuque { get; set; } = 5;

        /// <summary>
        /// Сохранение больших сообщений.
        /// </summary>
        public bool? IsLongerStorage { get; set; } = false;

        /// <summary>
        /// Сохранение XML.
        /// </summary>
        public bool? StoreXMLContent { get; set; } = false;
    }
}

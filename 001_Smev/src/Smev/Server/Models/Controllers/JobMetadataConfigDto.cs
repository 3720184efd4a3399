namespace Smev.Server.Models.Controllers
{
    /// <summary>
    /// Представление конфигурации метадаты джоба.
    /// </summary>
    public class JobMetadataConfigDto
    {
        /// <summary>
        /// Задача.
        /// </summary>
        public string? JobId { get; set; }

        /// <summary>
        /// Тип задачи.
        /// </summary>
        public string? JobType { get; set; }

        /// <summary>
        /// Название задачи.
        /// </summary>
        public string? JobName { get; set; }

        /// <summary>
        /// Конфигурация cron job.
        /// </summary>
        public string? CronToRunJob { get; set; }
    }
}

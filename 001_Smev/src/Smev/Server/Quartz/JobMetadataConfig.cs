namespace Smev.Server.Quartz;

/// <summary>
/// Конфигурации метадаты джоба.
/// </summary>
public class JobMetadataConfig
{
    /// <summary>
    /// Задача.
    /// </summary>
    public string JobId { get; set; }

    /// <summary>
    /// Тип задачи.
    /// </summary>
    public string JobType { get; set; }

    /// <summary>
    /// Название задачи.
    /// </summary>
    public string JobName { get; set; } = "Default Job";

    /// <summary>
    /// Конфигурация cron job.
    /// </summary>
    public string CronToRunJob { get; set; } = "0 0 * ? * *";
}

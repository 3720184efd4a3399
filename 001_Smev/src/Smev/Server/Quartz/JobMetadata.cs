namespace Smev.Server.Quartz;

/// <summary>
/// Класс конфигурации метадаты джоба.
/// </summary>
public class JobMetadata
{
    /// <summary>
    /// Конфигурации метадаты джоба.
    /// </summary>
    public static JobMetadata Default = new()
    {
        JobMetadataConfig = new List<JobMetadataConfig>()
    };

    /// <summary>
    /// Конфигурации задач драйвера.
    /// </summary>
    public List<JobMetadataConfig> JobMetadataConfig { get; set; } = new List<JobMetadataConfig>();
}

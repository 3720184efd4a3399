namespace Smev.Server.Models.Controllers
{
    /// <summary>
    /// Представление конфигурации метадаты джоба.
    /// </summary>
    public class JobMetadataDto
    {
        /// <summary>
        /// Конфигурации метадаты джоба.
        /// </summary>
        public List<JobMetadataConfigDto>? JobMetadataConfig { get; set; }
    }
}

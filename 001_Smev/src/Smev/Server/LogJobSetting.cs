namespace Smev.Server
{
    /// <summary>
    /// Настройки архивации файлов логов.
    /// </summary>
    public class LogJobSetting
    {
        /// <summary>
        /// Архивация включена; null считается выключенной.
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// Каталог с файлами для архивации.
        /// </summary>
        public string SourceDir { get; set; }

        /// <summary>
        /// Каталог для архивов.
        /// </summary>
        public string DestinationDir { get; set; }
    }
}

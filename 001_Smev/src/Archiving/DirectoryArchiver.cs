/*
 * Moves the top-level files of the configured source directory into a zip in the destination
 * directory and then deletes them. It does this once per Start call, and only when the log job is
 * enabled.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;
using Smev.Server.Lifecycle;
using System;
using System.IO;
using System.IO.Compression;

namespace Archiving
{
    /// <summary>
    /// скрипт запуска работы по упаковке файлов логов
    /// </summary>
    public class DirectoryArchiver : IStartable
    {
        private readonly IOptionsSnapshot<Configuration> _config;
        private readonly ILogger<DirectoryArchiver> _logger;

        public DirectoryArchiver(IOptionsSnapshot<Configuration> config, ILogger<DirectoryArchiver> logger)
        {
            _config = config;
            _logger = logger;
        }

        /// <summary>
        /// Запуск работы
        /// </summary>
        public void Start()
        {
            if (_config.Value.LogJobSetting.Enabled == true)
            {
                var sourceDir = _config.Value.LogJobSetting.SourceDir;
                var destinationDir = _config.Value.LogJobSetting.DestinationDir;

                // If the source directory is missing, the run ends with an info log, and the
                // destination directory is not created.
                if (!Directory.Exists(sourceDir))
                {
                    _logger.LogInformation("Не найден каталог с файлами для архивации");
                    return;
                }
                if (!Directory.Exists(destinationDir))
                {
                    Directory.CreateDirectory(destinationDir);
                }

                // GetFiles lists only files directly in the source, so subfolders are neither
                // archived nor deleted.
                var files = new DirectoryInfo(sourceDir).GetFiles();
                
                // Name has minute precision, e.g. "2024-05-01 13_07.zip"; a second run in the same
                // minute adds its files to the archive already there.
                using (var archive = ZipFile.Open(Path.Combine(destinationDir, DateTime.Now.ToString("yyyy-MM-dd HH_mm") + ".zip"), ZipArchiveMode.Update))
                {
                    foreach (var file in files)
                    {
                        // Entries are named by file name alone. A name already in the archive is
                        // added again as a second entry and does not replace the first.
                        archive.CreateEntryFromFile(file.FullName, file.Name);
                    }
                }
                //удаляем исходные файлы
                foreach (var file in files)
                {
                    // Deletion starts only after the using block has disposed, and so written, the
                    // archive. If adding any file throws, Start exits and no source file is
                    // deleted.
                    file.Delete();
                }                
            }
        }
    }
}

/*
 * Holds the SMEV section: signing certificate location, working folders, timeouts, queue sizes,
 * storage options and database path, with defaults used when a value is not supplied.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Security.Cryptography.X509Certificates;

namespace Smev.Server
{
    public class SmevConfig
    {
        /// <summary>
        /// StringEnumConverter writes the store as its name, such as CurrentUser or LocalMachine,
        /// and accepts that name when reading.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public StoreLocation ConsumerSigningStore { get; set; }
        public string ConsumerSigningThumbprint { get; set; }
        public string InputPath { get; set; }
        public string OutputPath { get; set; }
        public string ErrorsPath { get; set; }
        public string LogPath { get; set; }
        public string FtpAddress { get; set; }
        public string Host { get; set; }
        public int? FolderTimeOut { get; set; } = 3000;
        public int? ExceptionTimeout { get; set; } = 0;
        public int? ChannelFileCapacity { get; set; } = 10;
        public int? ThreadsParseQuque { get; set; } = 5;
        public int? WaitingParseQuque { get; set; } = 5;
        public bool? IsLongerStorage { get; set; } = false;
        public string StorageFolderPath { get; set; } = "Storage";
        public string StorageArchivePath { get; set; } = "StorageArchive";
        public bool? StoreXMLContent { get; set; } = false;
        /// <summary>
        /// Defaults to smev.db in the folder of the executing assembly, not in the current
        /// directory.
        /// </summary>
        public string ConnectionString { get; set; } = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "smev.db");
    }
}

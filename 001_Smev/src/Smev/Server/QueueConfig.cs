/*
 * Holds one queue's settings, and sorts and identifies queues by Key, which joins RequestRoot,
 * ResponseRoot, FilePrefix and Version with underscores.
 */
namespace Smev.Server
{
    public class QueueConfig : System.IComparable
    {
        public string Name { get; set; }
        public string RequestRoot { get; set; }
        public string ResponseRoot { get; set; }
        public string NamespaceURI { get; set; }
        public string TimeOut { get; set; }
        public string OutputPath { get; set; }
        public string FilePrefix { get; set; }
        public string Version { get; set; }
        public string ReplyTemplate { get; set; }
        public string MessageStatePath;
        public string EndpointName { get; set; } = "SMEVMessageExchangeEndpoint";

        /// <summary>
        /// For example, RequestRoot "A", ResponseRoot "B", FilePrefix "p" and Version "1" give
        /// "A_B_p_1"; a null part becomes empty text, so configs with equal parts compare as equal.
        /// </summary>
        public string Key => $"{RequestRoot}_{ResponseRoot}_{FilePrefix}_{Version}";

        public int CompareTo(object obj)
        {
            QueueConfig qc = (QueueConfig)obj;
            return Key.CompareTo(qc.Key);
        }

        public override string ToString()
        {
            // A config without RequestRoot prints only a fixed message instead of its values.
            if (string.IsNullOrEmpty(RequestRoot)) return "Не задан RequestRoot";
            return
                $"RequestRoot = {RequestRoot}, ResponseRoot = {ResponseRoot}" +
                $",OutputPath = {OutputPath}, FilePrefix = {FilePrefix}, Version = {Version}";
        }
    }
}

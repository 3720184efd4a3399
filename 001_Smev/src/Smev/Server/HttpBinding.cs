/*
 * Holds HTTP binding settings that Newtonsoft.Json can read and write.
 */
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Smev.Server;

public class HttpBinding
{
    public string Name { get; set; }
    
    /// <summary>
    /// The encoding is written and read as its enum member name rather than its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public WSMessageEncoding MessageEncoding { get; set; }
    /// <summary>
    /// Left at zero when not set.
    /// </summary>
    public long MaxBufferPoolSize { get; set; }
    public long MaxReceivedMessageSize { get; set; } = 65536; // 64 КБ
    public int ReceiveTimeout { get; set; } = 10;
    public int SendTimeout { get; set; } = 1;
    public int OpenTimeout { get; set; } = 1;
    public int CloseTimeout { get; set; } = 1;
}

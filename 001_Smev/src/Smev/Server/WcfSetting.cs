/*
 * Describes the WCF endpoints to host: each has an address, contract, name, HTTP binding and named
 * behaviors, whose instance parameters choose a logging mode and a settings string.
 */
using System.Collections.Generic;
using System.ServiceModel;
using VCLib.Smev.Services;

namespace Smev.Server
{
    public class WcfSetting
    {
        public List<Endpoint> Endpoints { get; set; } = new List<Endpoint>();
    }

    public class Endpoint
    {
        public string Address { get; set; }
        public string Contract { get; set; }
        public string Name { get; set; }
        public System.ServiceModel.BasicHttpBinding HttpBinding { get; set; }
        public List<BehaviorConfiguration> BehaviorConfiguration { get; set; } = new List<BehaviorConfiguration>();
    }

    public class BehaviorConfiguration
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public List<InstanceParam> InstanceParams { get; set; } = new List<InstanceParam>();
    }

    public class InstanceParam
    {
        /// <summary>
        /// StringEnumConverter reads and writes LogType by member name rather than by number.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public LoggingMessageInspector.LogType LogType { get; set; }
        public string Settings { get; set; }
    }
}

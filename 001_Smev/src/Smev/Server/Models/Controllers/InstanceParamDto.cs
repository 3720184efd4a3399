/*
 * DTO for one behavior instance parameter: a log type plus a settings string.
 */
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using VCLib.Smev.Services;
using static VCLib.Smev.Services.LoggingMessageInspector;

namespace Smev.Server.Models.Controllers
{
    public class InstanceParamDto
    {
        /// <summary>
        /// Serializes the enum as its member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public LogType LogType { get; set; }

        public string Settings { get; set; }
    }
}

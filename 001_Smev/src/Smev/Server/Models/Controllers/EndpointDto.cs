/*
 * Serializable shapes for an endpoint: address, contract, name, a WCF basic HTTP binding and named
 * behaviors, each behavior carrying a type and its instance parameters.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;

namespace Smev.Server.Models.Controllers
{
    public class EndpointDto
    {
        public string Address { get; set; }

        public string Contract { get; set; }

        public string Name { get; set; }

        public BasicHttpBinding HttpBinding { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add behaviors without a null check.
        /// </summary>
        public List<BehaviorConfigurationDto> BehaviorConfiguration { get; set; } = new List<BehaviorConfigurationDto>();
    }

    public class BehaviorConfigurationDto
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public List<InstanceParamDto> InstanceParams { get; set; } = new List<InstanceParamDto>();
    }
}

namespace Smev.Server.Models.Controllers
{
    using System.Collections.Generic;

    /// <summary>
    /// Представление конфигурации WCF.
    /// </summary>
    public class WcfSettingDto
    {
        /// <summary>
        /// Конфигурации WCF.
        /// </summary>
        public List<EndpointDto> Endpoints { get; set; } = new List<EndpointDto>();
    }
}

// Не входит в сборку: пишет SmevConfig.WcfSettings/Endpoints, которые эта версия хранит в Configuration.WcfSetting.
using AutoMapper;
using Common;
using Microsoft.Extensions.Options;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace AfterMap
{
    /// <summary>
    /// After each SmevConfigDto-to-SmevConfig mapping, overwrites the destination's WcfSettings and
    /// Endpoints with values resolved from the injected Configuration options, ignoring the source
    /// DTO for both.
    /// </summary>
    public class SmevConfigAfterMapAction : IMappingAction<SmevConfigDto, SmevConfig>
    {
        /// <summary>
        /// IOptionsSnapshot yields the configuration as bound for the current dependency-injection
        /// scope.
        /// </summary>
        private readonly IOptionsSnapshot<Configuration> _options;

        public SmevConfigAfterMapAction(IOptionsSnapshot<Configuration> config)
        {
            _options = config;
        }

        public void Process(SmevConfigDto source, SmevConfig destination, ResolutionContext context)
        {
            // ReadCurrent is called separately for each resolver rather than once and shared.
            destination.WcfSettings = ConfigFolderResolver.ResolveWcfSettings(ConfigCurrentReader.ReadCurrent(_options.Value));
            destination.Endpoints = ConfigFolderResolver.ResolveEndpoints(ConfigCurrentReader.ReadCurrent(_options.Value));
        }
    }
}

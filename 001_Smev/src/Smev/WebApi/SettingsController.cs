/*
 * Exposes configuration over HTTP under api/settings/{action}. The two GET actions return the
 * whole configuration or one named section, wrapped in a settings property. The two PUT actions
 * hand a full configuration or one section to the injected IConfigurationStore and answer 204 with
 * no body.
 */
using Microsoft.AspNetCore.Mvc;
using Smev.Server;
using Smev.Server.Models.Controllers;


namespace Smev.WebApi
{
    [Route("api/settings/[action]")]
    [ApiController]
    public class SettingsController : BaseApiController
    {
        private readonly IConfigurationStore _settingsService;

        
        public SettingsController(IConfigurationStore settingsService)
        {
            _settingsService = settingsService;
        }
        

        [ActionName("currentConfig")]
        [HttpGet]
        public IActionResult GetCurrentConfig()
        {
            return Ok(new {settings = _settingsService.GetConfiguration()});
        }
        
        [ActionName("sectionConfig")]
        [HttpGet]
        public IActionResult GetSectionConfig(string nameSection)
        {
            return Ok(new {settings = _settingsService.GetSetting(nameSection)});
        }

        [ActionName("saveConfig")]
        [HttpPut]
        public IActionResult SaveConfig(ConfigurationDto configurationJson)
        {
            _settingsService.SaveConfiguration(configurationJson);
            return NoContent();
        }
        
        /// <summary>
        /// Under ApiController, sectionName is read from the query string because the route
        /// template has no placeholder for it, and the section arrives as the JSON body.
        /// </summary>
        [ActionName("saveSectionConfig")]
        [HttpPut]
        public IActionResult SaveSectionConfig(string sectionName, [FromBody] SmevConfigDto sectionConfig)
        {            
            _settingsService.SetSetting(sectionName, sectionConfig);
            return NoContent();
        }


}
}

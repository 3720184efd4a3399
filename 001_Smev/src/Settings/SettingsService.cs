/*
 * Reads and rewrites application settings through a ConfigurationDto copy of the bound
 * configuration. Reads map the options value to the DTO and return it whole or one entry by key.
 * Writes set a key on such a copy, map it back, and replace the Configuration section of
 * appsettings.json beside the executable. They also copy its SmevConfig entries into the
 * appSettings section of the executable's .config file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smev.Server.Models.Controllers;
using Smev.Server;
using System;
using System.Configuration;
using System.IO;
using AutoMapper;
using Microsoft.Extensions.Options;
using Configuration = Smev.Server.Configuration;
using File = System.IO.File;

namespace Settings
{
    /// <summary>
    /// сервис управления изменениями конфигурации
    /// </summary>
    public class SettingsService : IConfigurationStore
    {
        private readonly IOptionsSnapshot<Configuration> _config;
        private readonly IMapper _mapper;

        public SettingsService(IOptionsSnapshot<Configuration> config, IMapper mapper)
        {
            _config = config;
            _mapper = mapper;
        }

        /// <summary>
        /// текущая конфигурация
        /// </summary>
        /// <returns></returns>
        public ConfigurationDto GetConfiguration()
        {
            return _mapper.Map<ConfigurationDto>(_config.Value);
        }

        /// <summary>
        /// значение параметра текущей конфигурации по имени
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetSetting(string key)
        {
            var curConfigAsDto = _mapper.Map<ConfigurationDto>(_config.Value);
            // The whole configuration is mapped again just to read this one entry.
            return curConfigAsDto[key];
        }

        /// <summary>
        /// патч конфига из объекта 
        /// </summary>
        /// <param name="val"></param>
        public void SaveConfiguration(ConfigurationDto val)
        {
            var dataObjFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
            var dataObj = JObject.Parse(File.ReadAllText(dataObjFile)); //тут оставшиеся поля

            var tmpCfg = _mapper.Map<Configuration>(val);

            // Every other top-level section of appsettings.json is kept. Properties inside
            // Configuration that the mapped object does not serialize are dropped.
            dataObj["Configuration"] = JToken.FromObject(tmpCfg);

            // SmevConfig must be present as an object here. The .config file is saved before
            // appsettings.json, so if this step throws, appsettings.json stays unchanged.
            UpdateAppSettings(dataObj["Configuration"]["SmevConfig"]);

            // The entire file is re-serialized, so its original layout is replaced.
            File.WriteAllText(dataObjFile, dataObj.ToString(Formatting.Indented));
        }

        /// <summary>
        /// сохранение конфигурации
        /// </summary>
        /// <param name="val"></param>
        public void SetSetting(string marker, object val)
        {
            var curConfig = _config.Value;
            var curConfigAsDto = _mapper.Map<ConfigurationDto>(curConfig);
            // The change is made on a new DTO, so the options object held here is not modified.
            // Only the file writes in SaveConfiguration carry it.
            curConfigAsDto[marker] = val;

            SaveConfiguration(curConfigAsDto); // патчим файлик
        }

        /// <summary>
        /// запись параметров в секцию appSettings
        /// </summary>
        /// <param name="settings"></param>
        private void UpdateAppSettings(JToken settings)
        {
            // ConfigurationUserLevel.None opens the executable's own .config file, not a per-user
            // one.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            AppSettingsSection appSettings = (AppSettingsSection)config.GetSection("appSettings");

            if (appSettings == null)
            {
                appSettings = new AppSettingsSection();
                // A missing section is created so the loop below always has somewhere to write.
                config.Sections.Add("appSettings", appSettings);
            }
            // Each top-level SmevConfig property becomes one key. Nested values are stored as
            // their JSON text, and existing keys absent from SmevConfig are left in place.
            foreach (JProperty property in settings)
            {
                if (appSettings.Settings[property.Name] != null)
                {
                    appSettings.Settings[property.Name].Value = property.Value.ToString();
                }
                else
                {
                    appSettings.Settings.Add(property.Name, property.Value.ToString());
                }
            }

            // RefreshSection makes later appSettings reads in this process load the saved values
            // rather than cached ones.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}

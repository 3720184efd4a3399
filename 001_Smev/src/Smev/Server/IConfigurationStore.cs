/*
 * Declares reading and saving a whole ConfigurationDto, plus getting and setting single settings
 * by string key with object values.
 */
using Smev.Server.Models.Controllers;

namespace Smev.Server
{
	public interface IConfigurationStore
	{
		ConfigurationDto GetConfiguration();

		object GetSetting(string key);

		void SetSetting(string key, object value);

		void SaveConfiguration(ConfigurationDto configuration);
	}
}

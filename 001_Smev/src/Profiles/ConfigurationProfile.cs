/*
 * Registers a two-way AutoMapper map between Configuration and ConfigurationDto, so both
 * directions convert.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class ConfigurationProfile : Profile
    {
        public ConfigurationProfile()
        {
            CreateMap<Configuration, ConfigurationDto>()
                .ReverseMap();
        }
    }
}

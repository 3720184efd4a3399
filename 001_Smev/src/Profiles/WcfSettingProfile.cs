/*
 * Registers a two-way AutoMapper map between WcfSetting and WcfSettingDto, so both directions
 * convert.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class WcfSettingProfile : Profile
    {
        public WcfSettingProfile()
        {
            CreateMap<WcfSetting, WcfSettingDto>()
                .ReverseMap();
        }
    }
}

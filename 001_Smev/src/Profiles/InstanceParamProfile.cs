/*
 * Registers a two-way AutoMapper map between InstanceParam and InstanceParamDto, so both
 * directions convert.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class InstanceParamProfile : Profile
    {
        public InstanceParamProfile()
        {
            CreateMap<InstanceParam, InstanceParamDto>()
                .ReverseMap();
        }
    }
}

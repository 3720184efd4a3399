/*
 * Defines the AutoMapper map between SmevConfig and SmevConfigDto.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class SmevConfigProfile : Profile
    {
        public SmevConfigProfile()
        {
            // ReverseMap adds the DTO-to-config direction.
            CreateMap<SmevConfig, SmevConfigDto>()
                .ReverseMap();
        }
    }
}

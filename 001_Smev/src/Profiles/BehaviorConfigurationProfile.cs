/*
 * Registers a two-way AutoMapper map between BehaviorConfiguration and its DTO, so mapping works
 * in both directions.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class BehaviorConfigurationProfile : Profile
    {
        public BehaviorConfigurationProfile()
        {
            CreateMap<BehaviorConfiguration, BehaviorConfigurationDto>()
                .ReverseMap();
        }
    }
}

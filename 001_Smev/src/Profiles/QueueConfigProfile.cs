/*
 * Registers a two-way AutoMapper map between QueueConfig and QueueConfigDto, so both directions
 * convert.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class QueueConfigProfile : Profile
    {
        public QueueConfigProfile()
        {
            CreateMap<QueueConfig, QueueConfigDto>()
                .ReverseMap();
        }
    }
}

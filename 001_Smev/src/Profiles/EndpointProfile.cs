/*
 * Registers the AutoMapper map between the server endpoint type and EndpointDto, so either one can
 * be copied into the other.
 */
using AutoMapper;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class EndpointProfile : Profile
    {
        public EndpointProfile()
        {
            // Full type name keeps apart Smev.Server.Endpoint.
            CreateMap<Smev.Server.Endpoint, EndpointDto>()
                .ReverseMap();
        }
    }
}

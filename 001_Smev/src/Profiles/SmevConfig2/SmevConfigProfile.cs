using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles.SmevConfig2
{
    public class SmevConfigProfile : Profile
    {
        public SmevConfigProfile()
        {
            CreateMap<SmevConfig, SmevConfigDto>()
                .ReverseMap();
        }
    }
}

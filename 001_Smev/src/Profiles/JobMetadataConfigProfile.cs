/*
 * Registers a two-way AutoMapper map between the Quartz JobMetadataConfig and its DTO, so both
 * directions convert.
 */
using AutoMapper;
using Smev.Server.Models.Controllers;
using Smev.Server.Quartz;

namespace Profiles
{
    public class JobMetadataConfigProfile : Profile
    {
        public JobMetadataConfigProfile()
        {
            CreateMap<JobMetadataConfig, JobMetadataConfigDto>()
                .ReverseMap();
        }
    }
}

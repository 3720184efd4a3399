/*
 * Registers a two-way AutoMapper map between the Quartz JobMetadata and JobMetadataDto, so both
 * directions convert.
 */
using AutoMapper;
using Smev.Server.Models.Controllers;
using Smev.Server.Quartz;

namespace Profiles
{
    public class JobMetadataProfile : Profile
    {
        public JobMetadataProfile()
        {
            CreateMap<JobMetadata, JobMetadataDto>()
                .ReverseMap();
        }
    }
}

/*
 * Registers a two-way AutoMapper map between SmtpSettings and MailSettingsDto, so both directions
 * convert.
 */
using AutoMapper;
using Smev.Server;
using Smev.Server.Models.Controllers;

namespace Profiles
{
    public class MailSettingsProfile : Profile
    {
        public MailSettingsProfile()
        {
            CreateMap<SmtpSettings, MailSettingsDto>()
                .ReverseMap();
        }
    }
}

/*
 * Models the service configuration: two queue lists, the SMEV section marked required, and
 * optional job, Quartz, mail, WCF and log-archive sections. Besides the typed properties, a string
 * indexer reads or writes a section by its property name, so callers can address sections
 * generically. The `Required` rule on `SmevConfig` is checked only by DataAnnotations validation,
 * not by the indexer.
 */
namespace Smev.Server.Models.Controllers
{
    using Microsoft.AspNetCore.Http;
    using Newtonsoft.Json;
    using global::Quartz;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Представление конфигурации.
    /// </summary>
    public class ConfigurationDto
    {
        /// <summary>
        /// Лист провайдеров.
        /// </summary>
        [JsonProperty]
        public List<QueueConfigDto>? ProvidersList { get; set; }

        /// <summary>
        /// Лист консьюмеров.
        /// </summary>
        [JsonProperty] 
        public List<QueueConfigDto>? ConsumersList { get; set; }

        /// <summary>
        /// Конфигурация СМЭВ.
        /// </summary>
        [Required(ErrorMessage = "Не заполнена секция SmevConfig")]
        public SmevConfigDto SmevConfig { get; set; }

        /// <summary>
        /// Конфигурация по джобам.
        /// </summary>
        public JobMetadataDto? JobsConfig { get; set; }

        /// <summary>
        /// Конфигурация по квартзу.
        /// </summary>
        public QuartzOptions? Quartz { get; set; }

        /// <summary>
        /// Конфигурация по электронной почте.
        /// </summary>
        public MailSettingsDto? MailSettings { get; set; }

        /// <summary>
        /// Конфигурация WCF.
        /// </summary>
        public WcfSettingDto? WcfSetting { get; set; }

        /// <summary>
        /// Конфигурация архивации логов.
        /// </summary>
        public LogJobSetting? LogJobSetting { get; set; }

        /// <summary>
        /// Доступ по параметрам.
        /// </summary>
        /// <param name="nameSection">Название секции.</param>
        /// <exception cref="Exception">Ошибка если секция неизвестна.</exception>
        public object this[string nameSection]
        {
            // Keys are matched case-sensitively against `nameof` of each property, so renaming a
            // property changes the accepted key. The `!` only silences nullable warnings, so an
            // unset optional section comes back as null. For example, `this["Quartz"]` returns the
            // bound `QuartzOptions` or null.
            get
            {
                switch (nameSection)
                {
                    case nameof(this.ProvidersList):
                        return this.ProvidersList!;
                    case nameof(this.ConsumersList):
                        return this.ConsumersList!;
                    case nameof(this.SmevConfig):
                        return this.SmevConfig!;
                    case nameof(this.JobsConfig):
                        return this.JobsConfig!;
                    case nameof(this.Quartz):
                        return this.Quartz!;
                    case nameof(this.MailSettings):
                        return this.MailSettings!;
                    case nameof(this.WcfSetting):
                        return this.WcfSetting!;
                    default:
                        // Any name not listed above throws here, including `LogJobSetting`, which
                        // has a property but no case in this switch.
                        throw new Exception("Unknown Property Name");
                }
            }

            // The setter casts `value` to the section's own type. A value of the wrong type throws
            // `InvalidCastException`, while null passes the cast and clears the section.
            set
            {
                switch (nameSection)
                {
                    case nameof(this.ProvidersList):
                        // Assigning a list replaces the whole section; for example, setting
                        // `"ProvidersList"` swaps in the new list rather than merging it with the
                        // old one.
                        this.ProvidersList = (List<QueueConfigDto>)value;
                        break;
                    case nameof(this.ConsumersList):
                        this.ConsumersList = (List<QueueConfigDto>)value;
                        break;
                    case nameof(this.SmevConfig):
                        this.SmevConfig = (SmevConfigDto)value;
                        break;
                    case nameof(this.JobsConfig):
                        this.JobsConfig = (JobMetadataDto)value;
                        break;
                    case nameof(this.Quartz):
                        this.Quartz = (QuartzOptions)value;
                        break;
                    case nameof(this.MailSettings):
                        this.MailSettings = (MailSettingsDto)value;
                        break;
                    case nameof(this.WcfSetting):
                        this.WcfSetting = (WcfSettingDto)value;
                        break;
                    default:
                        // An unknown name throws before anything is assigned, so the object is
                        // left unchanged.
                        throw new Exception("Unknown Property Name");
                }
            }
        }
    }
}

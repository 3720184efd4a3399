namespace Smev.Server.Models.Controllers
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Конфигурация электронной почты.
    /// </summary>
    public class MailSettingsDto
    {
        /// <summary>
        /// Адрес SMTP-сервера.
        /// </summary>
        public string? Host { get; set; }

        /// <summary>
        /// С электронной почты.
        /// </summary>
        public string? From { get; set; }

        /// <summary>
        /// Пароль.
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// На электронную почту.
        /// </summary>
        public string? To { get; set; }

        /// <summary>
        /// Порт.
        /// </summary>
        public int Port { get; set; } = 587;
    }
}

/*
 * Sends a plain-text email to the configured recipients on each Publish call. Every call builds a
 * fresh message and SMTP client from the monitor's current mail settings, so edited host, port or
 * credentials take effect on the next send without a restart. Any failure while building or
 * sending is caught and logged, never rethrown, so callers get no signal that a send failed.
 */
using System;
using System.Net.Mail;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server;
using Smev.Server.Messaging;

namespace Mailing
{
    /// <summary>
    /// скрипт запуска работы по отправке почты
    /// </summary>
    public class SmtpMailSender : IMessageSink
    {
        private readonly IOptionsMonitor<Configuration> _config;
        private readonly ILogger<SmtpMailSender> _logger;

        public SmtpMailSender(IOptionsMonitor<Configuration> config, ILogger<SmtpMailSender> logger)
        {
            _config = config;
            _logger = logger;
        }

        /// <summary>
        /// Отправка сообщения
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="text"></param>
        public void Publish(string subject, string text)
        {
            try
            {
                // Both objects are disposed when the try block exits, whether the send succeeds or
                // throws.
                using var mailMessage = SetMailMessage(subject, text);
                using var smtpClient = CreateClient();

                _logger.LogInformation("Отправлено письмо");
                smtpClient.Send(mailMessage);
            }
            catch (Exception ex)
            {
                // Only the message text and stack trace go to the log, so inner exceptions are not
                // recorded.
                _logger.LogError($"Ошибка при отправке письма {ex.Message}");
                _logger.LogError(ex.StackTrace);
            }
        }

        /// <summary>
        /// Метод создания клиента для отправки сообщений
        /// </summary>
        /// <returns></returns>
        private SmtpClient CreateClient()
        {
            // SSL is switched on for the configured ports 587 and 465.
            var smtpClient = new SmtpClient();

            smtpClient.Host = _config.CurrentValue.MailSettings.Host;
            smtpClient.Port = _config.CurrentValue.MailSettings.Port;
            // Any other port, for example 25, sends without SSL.
            smtpClient.EnableSsl = smtpClient.Port == 587 || smtpClient.Port == 465;
            // The From address doubles as the login user name, paired with the configured
            // password.
            smtpClient.Credentials = new System.Net.NetworkCredential(_config.CurrentValue.MailSettings.From, _config.CurrentValue.MailSettings.Password);

            return smtpClient;
        }

        /// <summary>
        /// метод создания письма
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private MailMessage SetMailMessage(string subject, string text)
        {
            var mailMessage = new MailMessage();

            // MailAddress throws on a malformed or null From value, and the catch in Publish then
            // logs it.
            mailMessage.From = new MailAddress(_config.CurrentValue.MailSettings.From);
            mailMessage.IsBodyHtml = false;
            mailMessage.Subject = subject;
            mailMessage.Body = text;

            // To.Add parses a comma-separated string, so the To setting may name several
            // recipients.
            mailMessage.To.Add(_config.CurrentValue.MailSettings.To);

            return mailMessage;
        }
    }
}

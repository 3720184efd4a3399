/*
 * Carries mail server host, port, sender credentials and recipient address.
 */
namespace Smev.Server
{
    public class SmtpSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string From { get; set; }
        public string Password { get; set; }

        public string To { get; set; }
    }
}

namespace Smev.Server.Models
{
    /// <summary>
    /// Статус сообщений имеющихся в сервисе СМЭВ
    /// </summary>
    public class SmevMessageStatus
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public SmevMessageStatus()
        {
        }
    }
}

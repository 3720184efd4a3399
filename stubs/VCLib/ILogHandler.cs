// Заглушка: замена интерфейса обработчика журнала из библиотеки VCLib, которой нет в этой версии.
// Его вызывает инспектор сообщений WCF для каждого отправленного и полученного сообщения.
using System.ServiceModel.Channels;

namespace VCLib.Common
{
    /// <summary>
    /// Обработчик журнала сообщений.
    /// </summary>
    public interface ILogHandler
    {
        /// <summary>
        /// Сообщение отправлено или получено.
        /// </summary>
        void MessageReceive(global::Smev.Server.Models.MessageType messageType, Message message);
    }
}

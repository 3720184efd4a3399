// Заглушка: замена инспектора сообщений WCF из библиотеки VCLib, которой нет в этой версии.
// Проект использует только вложенный тип LogType (настройка InstanceParam).
namespace VCLib.Smev.Services
{
    /// <summary>
    /// Инспектор сообщений WCF, передающий сообщения обработчику журнала.
    /// </summary>
    public class LoggingMessageInspector
    {
        /// <summary>
        /// Вид журнала, в который пишутся сообщения.
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// Не писать.
            /// </summary>
            None,
            /// <summary>
            /// Передавать сообщения в ProfilerLogHandler.
            /// </summary>
            Profiler
        }
    }
}

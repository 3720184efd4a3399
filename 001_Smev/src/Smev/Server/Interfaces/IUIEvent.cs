using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Smev.Server.Interfaces
{
    /// <summary>
    /// Информационное сообщение для внутренних событий, которое выдается на пользовательский интерфейс
    /// </summary>
    public interface IUIEvent
    {
        /// <summary>
        /// Вид интерфейса, определяющий обработчик
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        UIType uiType { get; }
    }
}

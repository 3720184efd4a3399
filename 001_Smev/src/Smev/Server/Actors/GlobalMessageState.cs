using System.Runtime.Serialization;

namespace Smev.Server.Actors
{

    /// <summary>
    /// Состояние глобального сообщения
    /// </summary>
    public enum GlobalMessageState
    {
        /// <summary>
        /// Неопределён
        /// </summary>
        [EnumMember(Value = "Неопределён")]
        Undefined,
        /// <summary>
        /// Не найден провайдер по префиксу
        /// </summary>
        [EnumMember(Value = "Не найден провайдер по префиксу")]
        PrefixNotFound,
        /// <summary>
        /// Не найден провайдер
        /// </summary>
        [EnumMember(Value = "Не найден провайдер")]
        ProviderNotFound,
        /// <summary>
        /// Не найден запрос для данного ответа
        /// </summary>
        [EnumMember(Value = "Не найден запрос для данного ответа")]
        RequestNotFound,
        /// <summary>
        /// Начата передача в СМЭВ
        /// </summary>
        [EnumMember(Value = "Начата передача в СМЭВ")]
        StartSmevInteraction,
        /// <summary>
        /// Сообщение отправлено
        /// </summary>
        [EnumMember(Value = "Сообщение отправлено")]
        MessageIsSend,
        /// <summary>
        /// Ошибка при отправке
        /// </summary>
        [EnumMember(Value = "Ошибка при отправке")]
        SendError,
        /// <summary>
        /// Исключение при отправке
        /// </summary>
        [EnumMember(Value = "Исключение при отправке")]
        SendException,
        /// <summary>
        /// Unlike the other states, this one has no EnumMember attribute, so a serializer that
        /// honours EnumMember writes it under its member name instead of a display text. The other
        /// states end the message's delivery with a readable text.
        /// </summary>
        SendSuccess,
    }
}

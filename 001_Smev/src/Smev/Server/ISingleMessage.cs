using Newtonsoft.Json;
using System;
using System.Xml;

namespace Smev.Server
{
    /// <summary>
    /// единичное сообщение, то есть письмо
    /// </summary>
    public interface ISingleMessage
    {
        /// <summary>
        /// внутренний MessageID
        /// </summary>
        string MessageID { get; set; }

        /// <summary>
        /// содержимое сообщения
        /// </summary>
        XmlDocument Content { get; set; }

        /// <summary>
        /// кому, у сообщения единственный адресат
        /// </summary>
        string To { get; set; }

        /// <summary>
        /// система, через которую надо отправить сообщение
        /// </summary>
        string OutputTo { get; set; }

        /// <summary>
        /// название регламентированного диспетчера (в SMEV 3 - RequestCode)
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// тип ответа: ошибка, ответ, статус
        /// </summary>
        SingleMessageType Type { get; set; }

        /// <summary>
        /// описание ошибки
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Code sent with a rejection; read together with Description when Type is Reject.
        /// </summary>
        string RejectCode { get; set; }
    }

    /// <summary>
    /// Kind of reply carried by a single message, chosen by the sender of the response.
    /// </summary>
    public enum SingleMessageType
    {
        Answer,
        /// <summary>
        /// A rejection: the message carries an error Description and a RejectCode instead of an
        /// answer.
        /// </summary>
        Reject,
        /// <summary>
        /// A status notice about the request rather than its final answer.
        /// </summary>
        Status
    }
}

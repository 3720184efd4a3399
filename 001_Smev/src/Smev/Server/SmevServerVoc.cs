using System;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography;

using Newtonsoft.Json;

using VCLib.Smev;


namespace Smev.Server
{
    /// <summary>
    /// Класс сообщения - провоцирует выставление вход/вых порта на нужный элемент.
    /// Реализует интерфейс ISingleMessage
    /// </summary>
    public class SingleMessage : ISingleMessage
    {
        /// <summary>
        /// To
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// Контент сообщения типа Xml
        /// </summary>
        public XmlDocument Content { get; set; }

        /// <summary>
        /// OutputTo
        /// </summary>
        public string OutputTo { get; set; }

        /// <summary>
        /// Имя трубы
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Message id сообщения
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// Тип сообщения
        /// </summary>
        public SingleMessageType Type { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Код возможных ошибок при формировании сообщения в данном объекте
        /// </summary>
        public string RejectCode { get; set; } 
    }

    /// <summary>
    /// EventArgs для события изменения статуса треда
    /// </summary>
    public class SmevThreadStatusChangeEventArgs : EventArgs
    {
        public ThreadStatusInfo ThreadStatus { get; set; }

        public Guid ThreadKey { get; set; }

        public SmevThreadType ThreadType { get; set; }

        public string ThreadName { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Builds the event data from a thread snapshot: key and type come straight from
        /// threadInfo, the name comes from its DataKindInfo. threadInfo and threadInfo.DataKindInfo
        /// must be non-null, or the property reads throw before anything is returned.
        /// </summary>
        public static SmevThreadStatusChangeEventArgs GetStatusChangeEventArgsFromThreadInfo(ThreadStatusInfo threadStatus, SmevThreadInfo threadInfo, string message = null)
        {
            // A new instance on every call, so handlers never share state between events.
            SmevThreadStatusChangeEventArgs res = new SmevThreadStatusChangeEventArgs();
            res.ThreadStatus = threadStatus;
            res.ThreadKey = threadInfo.Key;
            // The reported name is the data kind's name, so two threads serving the same data kind
            // report the same ThreadName and only ThreadKey tells them apart.
            res.ThreadName = threadInfo.DataKindInfo.Name;
            res.ThreadType = threadInfo.Type;
            // Message stays null when the caller passes none, so handlers must allow a null
            // Message.
            res.Message = message;
            return res;
        }
    }
}

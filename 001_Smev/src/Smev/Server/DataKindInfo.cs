/*
 * Holds the fixed description of one data kind: its name, request and response root names,
 * namespace, time-out, version, reply template and message-state path, all set once by a
 * constructor. The longer constructor chains to the shorter one and also sets certificate, WCF and
 * endpoint settings. With the shorter constructor, WcfSetting and EndpointName stay null.
 */
using c8d413fbcb3b4a519339b0b0e217c717;
using Smev.Server.Models;
using System;
namespace Smev.Server
{
    public partial class DataKindInfo
    {
        public readonly string Name;
        public readonly string RequestRoot;
        public readonly string ResponseRoot;
        public readonly string NamespaceURI;
        /// <summary>
        /// The time-out is stored exactly as given, with no unit or range check.
        /// </summary>
        public readonly int TimeOut;
        public readonly string ReplyTemplate;
        public readonly string MessageStatePath;
        public readonly WcfSetting WcfSetting;
        public readonly string EndpointName;
        public readonly string Version = "3.1.1";
        /// <summary>
        /// Инициализация структуры данных конфигурации 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="requestRoot"></param>
        /// <param name="responseRoot"></param>
        /// <param name="namespaceURI"></param>
        /// <param name="timeOut"></param>
        /// <param name="replyTemplate"></param>
        /// <param name="messageStatePath"></param>
        public DataKindInfo(string name, string requestRoot, string responseRoot, string namespaceURI, int timeOut, string version, string replyTemplate, string messageStatePath)
        {
            Name = name;
            RequestRoot = requestRoot;
            ResponseRoot = responseRoot;
            NamespaceURI = namespaceURI;
            TimeOut = timeOut;
            Version = version;
            ReplyTemplate = replyTemplate;
            MessageStatePath = messageStatePath;
        }
        /// <summary>
        /// The chained call runs all eight assignments of the first constructor before the three
        /// below.
        /// </summary>
        public DataKindInfo(string name, string requestRoot, string responseRoot, string namespaceURI, int timeOut, string version, string replyTemplate, string messageStatePath, CertificateSettings certificateInfo, WcfSetting wcfSetting, string endpointName) : this(name, requestRoot, responseRoot, namespaceURI, timeOut, version, replyTemplate, messageStatePath)
        {
            CertificateInfo = certificateInfo;
            WcfSetting = wcfSetting;
            EndpointName = endpointName;
        }
    }
}

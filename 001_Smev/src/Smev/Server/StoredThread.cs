/*
 * Snapshots a waiting SMEV thread, its data-kind settings and its single message, into public
 * fields that XmlSerializer can write and StorageHelper.GetOldThreads can reload.
 */
using System;
using System.Xml;

namespace Smev.Server
{
    public class StoredThread
    {
        //StoredThread
        public string RequestRoot;
        public string ResponseRoot;
        public string NamespaceURI;
        public int TimeOut;
        public Guid Key;
        public bool Stopped;
        public SmevThreadType Type;

        //SingleMessage
        public string To;
        /// <summary>
        /// The 3.1.1 initializer survives only through the parameterless constructor, for example
        /// when a saved file lacks Version; the other constructor overwrites it from DataKindInfo.
        /// </summary>
        public string Version = "3.1.1";
        public XmlDocument Content;
        public string OutputPath;
        public string Name;
        public string MessageID;

        /// <summary>
        /// Being static, it is not written by XmlSerializer; StorageHelper finds saved threads by
        /// this prefix followed by *.xml.
        /// </summary>
        public static string Prefix = "SmevResponseWaitingThread_";

        public StoredThread(SmevThreadInfo smevThreadInfo)
        {
            RequestRoot = smevThreadInfo.DataKindInfo.RequestRoot;
            ResponseRoot = smevThreadInfo.DataKindInfo.ResponseRoot;
            NamespaceURI = smevThreadInfo.DataKindInfo.NamespaceURI;
            TimeOut = smevThreadInfo.DataKindInfo.TimeOut;
            Key = smevThreadInfo.Key;
            Stopped = smevThreadInfo.Stopped;
            Type = smevThreadInfo.Type;

            To = smevThreadInfo.SingleMessage.To;
            Content = smevThreadInfo.SingleMessage.Content;
            OutputPath = smevThreadInfo.SingleMessage.OutputTo;
            Name = smevThreadInfo.SingleMessage.Name;
            MessageID = smevThreadInfo.SingleMessage.MessageID;
            Version = smevThreadInfo.DataKindInfo.Version;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild saved threads.
        /// </summary>
        public StoredThread()
        {

        }
    }
}

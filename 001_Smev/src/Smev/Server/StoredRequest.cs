/*
 * Records a request waiting for its response, so StorageHelper can save it and later reload it
 * into StorageHelper.Requests.
 */
using System;
using System.Xml;

namespace Smev.Server
{
    public class StoredRequest
    {
        public string MessageID;
        public string ReplyTo;
        public string Version;
        public DateTime CreateDate;
        public XmlDocument XmlContent;
        public string ExchangeName;
        public string CreatedFileName;

        public static string Prefix = "FolderResponseWaitingItem_";

        public StoredRequest() { }

        public StoredRequest(string messageID, string replyTo, string version, XmlDocument xmlContent, DateTime createDate, string exchangeName, string fileName)
        {
            MessageID = messageID;
            ReplyTo = replyTo;
            Version = version;
            CreateDate = createDate;

            ExchangeName = exchangeName;
            CreatedFileName = fileName;

            // The XML body is kept only when StorageHelper.Init enabled StoreXMLContent; otherwise
            // XmlContent stays null and is not written.
            if (StorageHelper.StoreXMLContent)
                XmlContent = xmlContent;
        }
    }
}

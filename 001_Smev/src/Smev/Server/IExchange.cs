/*
 * Internal exchange contract: sends errors, responses and requests, replies by template, and
 * produces two channel readers, one for thread info and one for consumer messages.
 */
using System.Threading;
using System.Threading.Channels;

namespace Smev.Server
{
    internal interface IExchange
    {
        void SendError(ISingleMessage singleMessage, string errorText);
        void SendResponse(ISingleMessage singleMessage, string xmlContent);
        void SendRequest(string key, string messageID, string xmlContent);
        /// <summary>
        /// Byte overload of SendRequest, taking a file name and raw content instead of a message ID
        /// and XML text.
        /// </summary>
        void SendRequest(string key, string fileName, byte[] content);
        void ReplyTemplate(string messageID, DataKindInfo dki);
        string GetRequestFileName(string key, string messageID);
        (ChannelReader<SmevThreadInfo>, ChannelReader<Models.ConsumerMessage>) ProduceMessage(CancellationToken token);
        string WorkDirectory { get; }
        int ChannelFileCapacity { get; }
    }
}

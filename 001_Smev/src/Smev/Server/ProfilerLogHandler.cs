/*
 * Turns each received WCF message into a trace row and publishes it on the actor system's event
 * stream. The message is written as indented UTF-8 XML and reloaded as a document, and a short
 * action label is derived from it. The full XML text becomes the row content. Any exception is
 * caught and passed to the static Logger, so Logger must be assigned before an error can occur.
 */
using System;
using System.Net.Http;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using VCLib.Smev.Services;
using VCLib.Common;
using Microsoft.Extensions.Logging;
using Smev.Server.Models;
using Akka.Actor;
using System.Linq;

namespace Smev.Server
{
    public class ProfilerLogHandler : ILogHandler
    {
        private string settings { get; set; }

        /// <summary>
        /// Логгер
        /// </summary>
        public static ILogger Logger { get; set; }

        public ProfilerLogHandler(string settings)
        {
            this.settings = settings;
        }

        public void MessageReceive(MessageType messageType, Message message)
        {
            try
            {
                string? address = message?.Headers?.To?.ToString();

                if (string.IsNullOrEmpty(address))
                {
                    address = string.Empty;
                }

                if (!string.IsNullOrEmpty(address) && Uri.IsWellFormedUriString(address, UriKind.Absolute))
                {
                    Uri uri = new Uri(address);
                    address = uri.Segments[uri.Segments.Length - 1];
                }

                StringBuilder sb = new StringBuilder();

                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Encoding = Encoding.UTF8;
                xws.Indent = true;

                using (XmlWriter xw = XmlWriter.Create(sb, xws))
                {
                    message?.WriteMessage(xw);
                    xw.Flush();
                }

                XmlDocument doc = new XmlDocument();
                // Reloading the text as a document lets the local-name() XPath queries below match
                // elements whatever their namespace prefix.
                doc.LoadXml(sb.ToString());

                var bodyNode = doc.SelectNodes("//*[local-name()='Body']");

                // Only when exactly one Body element exists is the label replaced, by the name of
                // that Body's first child, which may be null.
                if (bodyNode.Count == 1)
                {
                    address = bodyNode[0]?.FirstChild?.Name;
                }

                var typeNode = doc.SelectNodes("//*[local-name()='MessageTypeSelector']");

                if (typeNode.Count == 1)
                {
                    // Adds the texts of the selector's Timestamp children in parentheses: a label
                    // "GetRequest" with one Timestamp "t" becomes "GetRequest (t)".
                    address += $" ({string.Join(", ", typeNode[0]?.ChildNodes.OfType<XmlElement>().Where(x => (x.Name.Equals("Timestamp"))).Select(x => (x.InnerText)))})";
                }

                TraceRow row = new TraceRow();
                row.key = TraceKey.K_TS.ToString();
                row.traceType = "message";
                row.messageType = messageType.ToString();
                row.action = address;
                row.content = sb.ToString();

                Actors.SmevActorSystem.Current.EventStream.Publish(row);
            }
            catch (Exception ex)
            {
                Logger.LogError($"ProfilerLogHandler: {ex}");
            }
        }
    }
}

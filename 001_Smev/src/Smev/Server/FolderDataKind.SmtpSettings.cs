/*
 * Defines a data kind that sends its shared settings to the base DataKindInfo constructor and
 * keeps an input path and an empty prefix map of its own.
 */
using System.Collections.Generic;
using Smev.Server.Configuration.Settings.NsiSettings.WcfSettings.SmtpSettings;

namespace Smev.Server
{
    internal class FolderDataKind : DataKindInfo
    {
        /// <summary>
        /// Only inputPath stays in this class; every other argument is passed to the base
        /// constructor, whose order puts the FTP and attachment arguments after endpointName.
        /// </summary>
        public FolderDataKind(string name, string requestRoot, string responseRoot, string namespaceURI,
            int timeOut, string version, string replyTemplate, string messageStatePath,
            string inputPath, string ftpHost, string ftpLogin, string ftpPassword, string ftpDirectory, bool isAttachment,
            CertificateInfo certificateInfo, WcfSetting wcfSetting, string endpointName)
            : base(name, requestRoot, responseRoot, namespaceURI, timeOut, version, replyTemplate, messageStatePath,
                certificateInfo, wcfSetting, endpointName, ftpHost, ftpLogin, ftpPassword, ftpDirectory, isAttachment)
        {
            // Prefixes starts empty rather than null.
            this.Prefixes = new Dictionary<string, string>();
            this.InputPath = inputPath;
            this.SmtpSettings = SmtpSettings?.Clone(); 
        }

    }
}

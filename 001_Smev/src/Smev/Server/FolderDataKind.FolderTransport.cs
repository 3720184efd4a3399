/*
 * Describes a data kind that uses folder transport. It passes the shared settings on to
 * DataKindInfo, then adds an input path, an empty prefix map and the folder transport id.
 */
namespace Smev.Server;

class FolderDataKind : DataKindInfo
{
    /// <summary>
    /// The base constructor takes certificate, WCF setting and endpoint before the FTP values, so
    /// the arguments are reordered when passed on rather than forwarded in declaration order.
    /// </summary>
    public FolderDataKind(
        string    name,
        string    requestRoot,
        string    responseRoot,
        string    namespaceURI,
        int       timeOut,
        string    version,
        string    replyTemplate,
        string    messageStatePath,
        string    inputPath,
        string    ftpHost,
        string    ftpLogin,
        string    ftpPassword,
        string    ftpDirectory,
        bool      isAttachment,
        CertificateInfo certificateInfo,
        WcfSetting  wcfSetting,
        string     endpointName)
        : base(name, requestRoot, responseRoot, namespaceURI, timeOut, version, replyTemplate, messageStatePath
            , certificateInfo, wcfSetting, endpointName, ftpHost, ftpLogin, ftpPassword, ftpDirectory, isAttachment)
    {
        Prefixes = new Dictionary<string, string>();
        InputPath = inputPath;
        // The enum member is stored as its integer value.
        TransportId = (int)TransportKind.Folder;
    }
}

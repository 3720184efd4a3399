/*
 * A data kind that passes every setting through to DataKindInfo unchanged and adds a
 * string-to-string prefix dictionary.
 */
using System.Collections.Generic;

namespace Smev.Server
{
    class FolderDataKind : DataKindInfo
    {
        public Dictionary<string, string> Prefixes;

        public FolderDataKind(string name, string requestRoot, string responseRoot, string namespaceURI, int timeOut, string version, string replyTemplate, string messageStatePath) : base(name, requestRoot, responseRoot, namespaceURI, timeOut, version, replyTemplate, messageStatePath)
        {
            // The dictionary starts empty, so readers get no entries rather than null.
            this.Prefixes = new Dictionary<string, string>();
        }
    }
}

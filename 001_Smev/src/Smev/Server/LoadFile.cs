/*
 * Tracks one input file with its lazily read bytes and two processing flags; FilesComparer orders
 * files oldest first by UTC creation time.
 */
namespace Smev.Server
{
    internal class LoadFile
    {
        public FileInfo File;
        public Nito.AsyncEx.AsyncLazy<byte[]> Content;
        public bool isReadedFileContent;
        public bool isMessageCreated;
    }


    internal class FilesComparer : Comparer<FileInfo>
    {
        public override int Compare(FileInfo x, FileInfo y)
        {
            return x.CreationTimeUtc.CompareTo(y.CreationTimeUtc);
        }
    }
}

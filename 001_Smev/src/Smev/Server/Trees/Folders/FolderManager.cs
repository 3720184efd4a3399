using System.Collections.Generic;
using System.Linq;

namespace Smev.Server.Trees.Folders
{
    /// <summary>
    /// Настроенные очереди провайдеров и потребителей, из которых строятся виды сведений папок.
    /// </summary>
    public static class FolderManager
    {
        private static List<QueueConfig> _queues = new List<QueueConfig>();

        /// <summary>
        /// Заменяет список очередей.
        /// </summary>
        public static void Load(IEnumerable<QueueConfig> queues)
        {
            _queues = queues.ToList();
        }

        /// <summary>
        /// Вид сведений очереди, у которой NamespaceURI_RequestRoot_Version равно id, или null.
        /// </summary>
        /// <param name="parent">Родительский узел дерева папок.</param>
        /// <param name="id">Идентификатор вида сведений.</param>
        /// <param name="prefix">Префикс файла; пустой подходит к любой очереди.</param>
        internal static FolderDataKind FindFolderData(object parent, string id, string prefix)
        {
            var queue = _queues.FirstOrDefault(x => $"{x.NamespaceURI}_{x.RequestRoot}_{x.Version}" == id
                && (string.IsNullOrEmpty(prefix) || x.FilePrefix == prefix));
            if (queue == null)
                return null;

            int.TryParse(queue.TimeOut, out int timeOut);
            var folder = new FolderDataKind(queue.Name, queue.RequestRoot, queue.ResponseRoot, queue.NamespaceURI,
                timeOut, queue.Version, queue.ReplyTemplate, queue.MessageStatePath);
            folder.Prefixes[queue.FilePrefix ?? string.Empty] = queue.OutputPath;
            return folder;
        }
    }
}

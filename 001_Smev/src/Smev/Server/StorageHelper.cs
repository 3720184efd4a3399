/*
 * Persists pending work as XML files in a Work folder under the application base directory and
 * reloads it after a restart. Init must run first, because it sets the folders and flags that
 * Save, Remove and the restore methods read. Remove deletes a saved file or, with long storage on,
 * moves it to StorageFolder; RestoreOldRequests fills the shared Requests dictionary.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Smev.Server.Quartz;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Smev.Server
{
    public static class StorageHelper
    {

        public static ILogger Logger { get; set; }


        public static string WorkFolder { get; private set; }

        public static string StorageFolder { get; private set; }

        public static bool IsLongerStorage { get; private set; }
        public static bool StoreXMLContent { get; private set; }

        /// <summary>
        /// CurrentValue is read once, so later configuration changes do not reach these static
        /// properties; a missing SmevConfig turns both flags off.
        /// </summary>
        public static void Init(IOptionsMonitor<Configuration> config)
        {
            IsLongerStorage = config.CurrentValue.SmevConfig?.IsLongerStorage ?? default;
            StoreXMLContent = config.CurrentValue.SmevConfig?.StoreXMLContent ?? default;
            WorkFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Work");
            if (!Directory.Exists(WorkFolder))
            {
                Directory.CreateDirectory(WorkFolder);
            }

            StorageFolder = config.CurrentValue.SmevConfig?.StorageFolderPath;
            // A relative path such as the default Storage is resolved against the process's
            // current directory, unlike WorkFolder, which is anchored to the base directory.
            if (!Directory.Exists(StorageFolder))
            {
                Directory.CreateDirectory(StorageFolder);
            }
        }
        /// <summary>
        /// name is opened as given, not combined with WorkFolder; a document containing a DTD makes
        /// the read throw.
        /// </summary>
        public static T Load<T>(string name, Encoding encoding = null)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;

            using (var xmlTextReader = new XmlTextReader(name))
            {
                xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;

                return (T)new XmlSerializer(typeof(T)).Deserialize(xmlTextReader);
            }
        }
        public static void Save<T>(T obj, string name)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var memoryStream = new MemoryStream())
            {
                serializer.Serialize(memoryStream, obj);

                // Overwrites any existing file of the same name in WorkFolder.
                File.WriteAllBytes(Path.Combine(WorkFolder, name), memoryStream.ToArray());
            }
        }

        public static void Remove(string name)
        {
            // Failures are logged, not thrown; File.Move fails when StorageFolder already holds
            // that name, so the file then stays in WorkFolder.
            try
            {
                if (IsLongerStorage)
                    File.Move(Path.Combine(WorkFolder, name), Path.Combine(StorageFolder, name));
                else
                    File.Delete(Path.Combine(WorkFolder, name));
            }
            catch (System.Exception ex)
            {
                Logger.LogWarning($"Не удалось удалить или переместить сохраненный объект {name}, причина: {ex.Message}");
            }
        }
        public static List<StoredThread> GetOldThreads()
        {
            var fileNames = Directory.GetFiles(WorkFolder, $"{StoredThread.Prefix}*.xml");

            var data = new List<StoredThread>( fileNames.Count() );

            // There is no per-file catch here, so one unreadable file stops the whole load with an
            // exception.
            foreach ( var fileName in fileNames)
            {
                var item = StorageHelper.Load<StoredThread>(fileName);
                data.Add(item);
            }

            return data;
        }
        public static void RestoreOldRequests()
        {
            var fileNames = Directory.GetFiles(WorkFolder, $"{StoredRequest.Prefix}*.xml");
            foreach (var fileName in fileNames)
            {
                try
                {
                    var item = StorageHelper.Load<StoredRequest>(fileName);
                    // A date missing from the file deserializes as DateTime.MinValue; the file's
                    // creation time is used instead.
                    if (item.CreateDate == DateTime.MinValue)
                    {
                        item.CreateDate = File.GetCreationTime(fileName);
                    }
                    // TryAdd keeps the first request loaded for a MessageID, so a later file with
                    // the same ID is ignored.
                    Requests.TryAdd(item.MessageID, item);
                }
                catch (Exception ex)
                {
                    Logger.LogWarning($"Не удалось загрузить сохраненный объект {fileName}, причина: {ex}");
                }
            }
        }

        public static ConcurrentDictionary<string, StoredRequest> Requests = new ConcurrentDictionary<string, StoredRequest>();

    }
}

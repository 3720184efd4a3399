/*
 * Calls the server part's public API directly: the thread monitor over Listener.ThreadList,
 * Configuration.Create reading providers and consumers from XML, and StorageHelper's save, load,
 * remove and restore. Storage tests re-run Init with their own options before each step and end on
 * default options. Their files get fresh GUID names and are deleted again, so Work keeps only what
 * ProgramHost seeded.
 */
using System.Xml;
using Microsoft.Extensions.Logging;
using Monitoring;
using Smev.Server;
using ThreadModels;
using Xunit;

namespace Smev.Tests
{
    /// <summary>
    /// Public calls of the server part: thread monitor, XML queue configuration, request storage.
    /// StorageHelper is static and shares Work with the program's host, hence the collection.
    /// </summary>
    [Collection("host")]
    public class ServerTests
    {
        private readonly ProgramHost _host;

        public ServerTests(ProgramHost host) => _host = host;

        [Fact]
        public void ThreadMonitorListsAndStopsThreads()
        {
            var monitor = new ThreadMonitorService(new ListLogger<ThreadMonitorService>());
            // The stopped thread carries a kind name with a space; the running one has no kind but
            // a token source that can be cancelled.
            var stopped = new SmevThreadInfo { Key = Guid.NewGuid(), Stopped = true, DataKindInfo = new DataKindInfo("request waiting", null, null, null, 0, "3.1.1", null, null) };
            var running = new SmevThreadInfo { Key = Guid.NewGuid(), TokenSource = new CancellationTokenSource() };
            // ThreadList is a shared static map, so the test adds its own keys and filters results
            // down to them.
            Listener.ThreadList[stopped.Key] = stopped;
            Listener.ThreadList[running.Key] = running;

            // The snapshot is taken before StopThread, so both items still show their original
            // status.
            var items = monitor.GetAllThreads().Where(x => x.Id == stopped.Key || x.Id == running.Key).ToDictionary(x => x.Id);
            // Stopping a known id removes it and cancels its token; an unknown id is expected to
            // pass without an exception.
            monitor.StopThread(new ThreadItem { Id = running.Key });
            monitor.StopThread(new ThreadItem { Id = Guid.NewGuid() });
            // The stopped entry is removed by hand, since StopThread is never called for it.
            Listener.ThreadList.TryRemove(stopped.Key, out _);

            // Stopped maps to Canceled and otherwise to Running; the kind name request waiting
            // becomes RequestWaiting, and no DataKindInfo gives null.
            Assert.Equal("Canceled", items[stopped.Key].Status);
            Assert.Equal("RequestWaiting", items[stopped.Key].DataKind);
            Assert.Equal("Running", items[running.Key].Status);
            Assert.Null(items[running.Key].DataKind);
            Assert.False(Listener.ThreadList.ContainsKey(running.Key));
            Assert.True(running.TokenSource.IsCancellationRequested);
        }

        [Fact]
        public void CreateReadsProvidersAndConsumersWithDefaults()
        {
            var xml = new XmlDocument();
            // Only Provider and Consumer elements are read; the comment node and the Other element
            // are skipped.
            xml.LoadXml(@"<smev>
                <Providers>
                  <!-- comment -->
                  <Provider Name='P1' RequestRoot='Req' ResponseRoot='Resp' NamespaceURI='urn:p' TimeOut='10' MessageStatePath='states' />
                  <Provider Name='P2' FilePrefix='' Version='1.2' />
                  <Other Name='skipped' />
                </Providers>
                <Consumers>
                  <Consumer Name='C1' FilePrefix='Q_' MessageStatePath='states' />
                </Consumers>
              </smev>");
            var configuration = new Configuration();

            // With these arguments Create returns null and fills ProvidersList and ConsumersList
            // as it goes.
            Assert.Null(configuration.Create(null, null, xml.DocumentElement));

            Assert.Equal(new[] { "P1", "P2" }, configuration.ProvidersList.Select(x => x.Name));
            var p1 = configuration.ProvidersList[0];
            Assert.Equal(("Req", "Resp", "urn:p", "10", "states"), (p1.RequestRoot, p1.ResponseRoot, p1.NamespaceURI, p1.TimeOut, p1.MessageStatePath));
            // A missing FilePrefix defaults to Request_ and a missing Version to 3.1.1.
            Assert.Equal(("Request_", "3.1.1"), (p1.FilePrefix, p1.Version));
            // An empty FilePrefix attribute stays empty instead of taking the default, and absent
            // roots stay null.
            Assert.Equal(("", "1.2", null), (configuration.ProvidersList[1].FilePrefix, configuration.ProvidersList[1].Version, configuration.ProvidersList[1].RequestRoot));
            var c1 = configuration.ConsumersList.Single();
            // Consumers get the same defaults, but their MessageStatePath stays null even though
            // the attribute is set.
            Assert.Equal(("C1", "Q_", "3.1.1", null), (c1.Name, c1.FilePrefix, c1.Version, c1.MessageStatePath));
        }

        /// <summary>
        /// Re-initialises the static StorageHelper with only SmevConfig set, storage under Root,
        /// and returns that folder.
        /// </summary>
        private string Init(bool longerStorage = false, bool storeXml = false)
        {
            var storage = Path.Combine(_host.Root, "storage-helper");
            StorageHelper.Init(new TestOptions<Configuration>(new Configuration
            {
                SmevConfig = new SmevConfig { StorageFolderPath = storage, IsLongerStorage = longerStorage, StoreXMLContent = storeXml },
            }));
            return storage;
        }

        private static StoredRequest Request(string id, DateTime date)
        {
            var content = new XmlDocument();
            content.LoadXml("<TestRequest xmlns=\"urn://smev/test/1.0.0\"><Id>1</Id></TestRequest>");
            // The assertions read back the first argument as MessageID, the second as ReplyTo, the
            // date as CreateDate and the exchange as ExchangeName.
            return new StoredRequest(id, "reply", "3.1.1", content, date, "exchange", "file.xml");
        }

        [Fact]
        public void InitCreatesWorkAndStorage()
        {
            // The folder is removed first, so the test sees Init create it rather than find a
            // leftover.
            if (Directory.Exists(Path.Combine(_host.Root, "storage-helper")))
                Directory.Delete(Path.Combine(_host.Root, "storage-helper"), true);

            var storage = Init();

            Assert.True(Directory.Exists(StorageHelper.WorkFolder));
            Assert.True(Directory.Exists(storage));
        }

        [Fact]
        public void SaveThenLoadKeepsXmlContentOnlyWhenStored()
        {
            // The stored-request prefix plus a fresh GUID keeps the name apart from the seeded
            // files.
            var name = $"{StoredRequest.Prefix}{Guid.NewGuid():N}.xml";
            Init(storeXml: true);
            StorageHelper.Save(Request("m-kept", DateTime.Today), name);
            // Loaded while StoreXMLContent is on, so XmlContent comes back from the file.
            var kept = StorageHelper.Load<StoredRequest>(Path.Combine(StorageHelper.WorkFolder, name));
            // The switched-off option affects objects built later: the next request's XmlContent
            // is null although its constructor got a document.
            Init(storeXml: false);
            var dropped = Request("m-dropped", DateTime.Today);
            File.Delete(Path.Combine(StorageHelper.WorkFolder, name));

            Assert.Equal(("m-kept", "reply", "exchange", DateTime.Today), (kept.MessageID, kept.ReplyTo, kept.ExchangeName, kept.CreateDate));
            Assert.Equal("urn://smev/test/1.0.0", kept.XmlContent.DocumentElement.NamespaceURI);
            Assert.Null(dropped.XmlContent);
        }

        [Fact]
        public void RemoveDeletesOrMovesToStorage()
        {
            var deleted = $"{Guid.NewGuid():N}.xml";
            var moved = $"{Guid.NewGuid():N}.xml";
            Init();
            // Without IsLongerStorage, Remove deletes the file from Work.
            StorageHelper.Save(Request("m-3", DateTime.Today), deleted);
            StorageHelper.Remove(deleted);
            var storage = Init(longerStorage: true);
            StorageHelper.Save(Request("m-4", DateTime.Today), moved);
            // With IsLongerStorage, Remove moves the file into the storage folder instead.
            StorageHelper.Remove(moved);
            // Default options are set again so later tests start from a plain Init.
            Init();

            Assert.False(File.Exists(Path.Combine(StorageHelper.WorkFolder, deleted)));
            Assert.False(File.Exists(Path.Combine(storage, deleted)));
            Assert.False(File.Exists(Path.Combine(StorageHelper.WorkFolder, moved)));
            Assert.True(File.Exists(Path.Combine(storage, moved)));
        }

        [Fact]
        public void RestoreOldRequestsFillsRequestsAndSkipsUnreadableFiles()
        {
            var dated = $"{StoredRequest.Prefix}{Guid.NewGuid():N}.xml";
            var undated = $"{StoredRequest.Prefix}{Guid.NewGuid():N}.xml";
            // Written directly into Work, not through Save, with content that is not XML.
            var broken = Path.Combine(StorageHelper.WorkFolder, $"{StoredRequest.Prefix}{Guid.NewGuid():N}.xml");
            Init();
            StorageHelper.Save(Request("m-dated", DateTime.Today.AddDays(-1)), dated);
            // DateTime.MinValue stands for a request with no date.
            StorageHelper.Save(Request("m-undated", DateTime.MinValue), undated);
            File.WriteAllText(broken, "not xml");
            var logger = StorageHelper.Logger;
            var warnings = new ListLogger<ServerTests>();
            // The static logger is swapped to capture warnings and set back right after the call.
            StorageHelper.Logger = warnings;

            // Loads every prefixed file in Work into StorageHelper.Requests, keyed by MessageID.
            StorageHelper.RestoreOldRequests();

            StorageHelper.Logger = logger;
            // Read before deletion, since the undated request is expected to carry the file's
            // creation time.
            var created = File.GetCreationTime(Path.Combine(StorageHelper.WorkFolder, undated));
            foreach (var file in new[] { dated, undated, broken })
                File.Delete(Path.Combine(StorageHelper.WorkFolder, file));
            // TryRemove both fetches the entries and clears them from the shared dictionary.
            StorageHelper.Requests.TryRemove("m-dated", out var restored);
            StorageHelper.Requests.TryRemove("m-undated", out var withFileDate);
            Assert.Equal(DateTime.Today.AddDays(-1), restored.CreateDate);
            Assert.Equal(created, withFileDate.CreateDate);
            // The unreadable file is logged with its full path, while the readable ones are still
            // restored.
            Assert.Contains(warnings.Messages, x => x.Contains(broken));
        }

        [Fact]
        public void GetOldThreadsLoadsSavedThreads()
        {
            var thread = new SmevThreadInfo
            {
                Key = Guid.NewGuid(),
                Type = SmevThreadType.SmevResponseWaiting,
                DataKindInfo = new DataKindInfo("kind", "Req", "Resp", "urn:p", 5, "1.0", null, null),
                SingleMessage = new SingleMessage { To = "to", MessageID = "m-thread", OutputTo = "out", Name = "kind" },
            };
            // Threads are saved under StoredThread.Prefix, the files GetOldThreads reads back.
            var name = $"{StoredThread.Prefix}{thread.Key:N}.xml";
            Init();
            StorageHelper.Save(new StoredThread(thread), name);

            // Picked by key, because Work may also hold threads saved elsewhere.
            var loaded = StorageHelper.GetOldThreads().Single(x => x.Key == thread.Key);
            File.Delete(Path.Combine(StorageHelper.WorkFolder, name));

            // The loaded item exposes the SingleMessage fields, with OutputTo as OutputPath, plus
            // the version and request root from DataKindInfo.
            Assert.Equal(("to", "m-thread", "out", "1.0", "Req", SmevThreadType.SmevResponseWaiting),
                (loaded.To, loaded.MessageID, loaded.OutputPath, loaded.Version, loaded.RequestRoot, loaded.Type));
        }
    }
}

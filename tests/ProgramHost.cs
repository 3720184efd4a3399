/*
 * Shared xUnit fixture that starts the real program host once for every class in the host
 * collection; parallel runs are off assembly-wide because those classes share it and static state.
 * Before the host starts it seeds a LiteDB file, empties and refills the Work folder next to the
 * test binaries, and starts an SMTP test server on a free port. Command-line overrides then point
 * storage, logs, archive folders, mail and the job schedule at a fresh temporary Root. Disposal
 * stops the host and mail server, writes the original appsettings.json back and deletes Root.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml;
using LiteDB;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using netDumbster.smtp;
using Smev.Server;
using Smev.Server.Models;
using SMEVService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Smev.Tests
{
    /// <summary>
    /// Only a collection marker; xUnit creates one ProgramHost for all classes tagged with this
    /// collection name.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<ProgramHost>
    {
    }

    /// <summary>
    /// The program's own host, built by Program.CreateHostBuilder on a loopback port, with its data,
    /// logs, archive folders and mail server under a temporary folder.
    /// </summary>
    public class ProgramHost : IAsyncLifetime
    {
        /// <summary>
        /// The appsettings.json beside the test binaries, which the program reads and its settings
        /// service writes.
        /// </summary>
        public static readonly string SettingsFile = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        /// <summary>
        /// A fresh folder per run, so separate runs never share data.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "smev-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Shared connection mode lets more than one LiteDatabase instance open the same file.
        /// </summary>
        public string ConnectionString => $"Filename={Path.Combine(Root, "smev.db")};Connection=shared";
        public string ArchiveSource => Path.Combine(Root, "ToArchive");
        public string ArchiveTarget => Path.Combine(Root, "Archive");
        public SimpleSmtpServer Smtp { get; private set; }
        public IHost Host { get; private set; }
        public HttpClient Client { get; private set; }
        private string _settings;

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(Root);
            // Saved before the host starts, so RestoreSettings can undo whatever the program
            // writes during the tests.
            _settings = File.ReadAllText(SettingsFile);
            // A fixed port is picked up front because it must be passed to the program's mail
            // settings below.
            Smtp = SimpleSmtpServer.Start(FreePort());
            // Seeding runs before the host starts, so Starter's restore and the dashboard find the
            // data already in place.
            Seed();

            // Host port 0 lets the server choose a port, read back below; the cron override makes
            // the first job fire every two seconds.
            Host = Program.CreateHostBuilder(new[]
            {
                "--Configuration:SmevConfig:Host=http://127.0.0.1:0",
                $"--Configuration:SmevConfig:ConnectionString={ConnectionString}",
                $"--Configuration:SmevConfig:StorageFolderPath={Path.Combine(Root, "Storage")}",
                $"--Configuration:SmevConfig:LogPath={Path.Combine(Root, "Logs")}",
                $"--Configuration:LogJobSetting:SourceDir={ArchiveSource}",
                $"--Configuration:LogJobSetting:DestinationDir={ArchiveTarget}",
                "--Configuration:JobsConfig:JobMetadataConfig:0:CronToRunJob=0/2 * * ? * *",
                "--Configuration:MailSettings:Host=127.0.0.1",
                $"--Configuration:MailSettings:Port={Smtp.Configuration.Port}",
            }).Build();
            await Host.StartAsync();

            // The actual address for port 0 is known only after StartAsync.
            var address = Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Client = new HttpClient { BaseAddress = new Uri(address) };
        }

        public async Task DisposeAsync()
        {
            // Stopping before Dispose lets AppService stop the actor system and jobs.
            await Host.StopAsync();
            Host.Dispose();
            Smtp.Stop();
            RestoreSettings();
            // Removes database, storage, logs and archives in one call; the Work folder next to
            // the binaries is not under Root and stays.
            Directory.Delete(Root, true);
        }

        public void RestoreSettings() => File.WriteAllText(SettingsFile, _settings);

        /// <summary>
        /// Requests over a month, events, a stored file, and two requests waiting in Work.
        /// </summary>
        private void Seed()
        {
            // All dates are relative to today, which is what the day, week and month counts in
            // DashboardTests rely on.
            var today = DateTime.Today;
            using (var db = new LiteDatabase(ConnectionString))
            {
                // Three requests today, one five days ago, one twenty and one forty days ago, with
                // statuses 0, 1 and 3 and names Alpha to Delta.
                db.GetCollection<SmevRequestInfo>("requests").Insert(new[]
                {
                    Request("Alpha", 0, today.AddHours(1)), Request("Alpha", 3, today.AddHours(2)),
                    Request("Beta", 0, today.AddHours(3)), Request("Alpha", 0, today.AddDays(-5)),
                    Request("Gamma", 3, today.AddDays(-20)), Request("Delta", 1, today.AddDays(-40)),
                });
                db.GetCollection<InfoMessage>("events").Insert(new[]
                {
                    new InfoMessage { title = "seed-start", text = "a" }, new InfoMessage { title = "seed-request", text = "b" },
                    new InfoMessage { title = "seed-error", text = "c" },
                });
                db.FileStorage.Upload("doc-1", "report.txt", new MemoryStream(new byte[] { 1, 2, 3 }));
            }

            // Work is in the program's base directory and shared with StorageHelper, so files left
            // by earlier runs are deleted first.
            var work = Path.Combine(AppContext.BaseDirectory, "Work");
            Directory.CreateDirectory(work);
            foreach (var file in Directory.GetFiles(work))
                File.Delete(file);
            var content = new XmlDocument();
            content.LoadXml("<TestRequest xmlns=\"urn://smev/test/1.0.0\"/>");
            // One request carries an exchange name and the other only XML content, so the in-work
            // list shows both ways of naming an entry.
            Save(work, "a", new StoredRequest { MessageID = "m-1", Version = "3.1.1", CreateDate = today, ExchangeName = "Exchange1" });
            Save(work, "b", new StoredRequest { MessageID = "m-2", Version = "3.1.1", CreateDate = today, XmlContent = content });
        }

        private static SmevRequestInfo Request(string name, int status, DateTime date) =>
            new SmevRequestInfo { Name = name, Status = status, CreateDate = date, MessageID = Guid.NewGuid().ToString() };

        private static void Save(string work, string name, StoredRequest request)
        {
            // Names start with StoredRequest.Prefix, the same pattern the storage tests use for
            // stored requests.
            using var stream = File.Create(Path.Combine(work, StoredRequest.Prefix + name + ".xml"));
            new System.Xml.Serialization.XmlSerializer(typeof(StoredRequest)).Serialize(stream, request);
        }

        private static int FreePort()
        {
            // Binding port 0 makes the OS choose a free loopback port, which is read and then
            // released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

/*
 * Checks the archive job that Quartz fires on the short schedule ProgramHost sets, the directory
 * archiver run directly with test options, and the mail sink against the shared SMTP test server.
 */
using System.IO.Compression;
using Archiving;
using Mailing;
using Microsoft.Extensions.DependencyInjection;
using Smev.Server;
using Smev.Server.Messaging;
using Xunit;

namespace Smev.Tests
{
    [Collection("host")]
    public class JobsTests
    {
        private readonly ProgramHost _host;

        public JobsTests(ProgramHost host) => _host = host;

        [Fact]
        public async Task ArchiveJobFiredByQuartzZipsAndDeletesTheSources()
        {
            // The job fires every two seconds; the folder appears whole, so one run takes both files.
            var staging = Path.Combine(_host.Root, "staging");
            Directory.CreateDirectory(staging);
            File.WriteAllText(Path.Combine(staging, "a.log"), "a");
            File.WriteAllText(Path.Combine(staging, "b.log"), "b");
            // ArchiveSource does not exist until this move, so the job finds nothing to archive
            // before the files are complete.
            Directory.Move(staging, _host.ArchiveSource);

            // Polls every 100 ms, for about ten seconds at most, until the source folder is empty.
            for (int i = 0; i < 100 && Directory.GetFiles(_host.ArchiveSource).Length > 0; i++)
                await Task.Delay(100);

            Assert.Empty(Directory.GetFiles(_host.ArchiveSource));
            // Single also asserts that exactly one zip was written, which means both files went
            // out in one run.
            using var zip = ZipFile.OpenRead(Directory.GetFiles(_host.ArchiveTarget, "*.zip").Single());
            Assert.Equal(new[] { "a.log", "b.log" }, zip.Entries.Select(x => x.Name).OrderBy(x => x));
        }

        [Fact]
        public void ArchiverDoesNothingWhenDisabledOrTheSourceIsMissing()
        {
            var folder = Path.Combine(_host.Root, "archiver");
            var source = Directory.CreateDirectory(Path.Combine(folder, "source")).FullName;
            File.WriteAllText(Path.Combine(source, "a.log"), "a");
            var target = Path.Combine(folder, "target");
            var logger = new ListLogger<DirectoryArchiver>();

            // A disabled job must touch nothing, and an enabled job pointed at a missing folder
            // must not create the target either.
            Archive(new LogJobSetting { Enabled = false, SourceDir = source, DestinationDir = target }, logger);
            Archive(new LogJobSetting { Enabled = true, SourceDir = Path.Combine(folder, "missing"), DestinationDir = target }, logger);

            Assert.False(Directory.Exists(target));
            Assert.True(File.Exists(Path.Combine(source, "a.log")));
            // Only the missing-source run logs; the disabled run is silent, so exactly one message
            // is expected.
            Assert.Equal(new[] { "Не найден каталог с файлами для архивации" }, logger.Messages);
        }

        /// <summary>
        /// Builds a fresh archiver from test options and runs it synchronously, without Quartz.
        /// </summary>
        private static void Archive(LogJobSetting setting, ListLogger<DirectoryArchiver> logger) =>
            new DirectoryArchiver(new TestOptions<Configuration>(new Configuration { LogJobSetting = setting }), logger).Start();

        [Fact]
        public void MessageSinkOfTheProgramSendsMailWithMailSettings()
        {
            // The SMTP server is shared by the whole collection, so earlier mail is cleared first.
            _host.Smtp.ClearReceivedEmail();

            // Resolves the sink the program registered, so sender, recipient and server come from
            // the host's mail settings.
            _host.Host.Services.GetRequiredService<IMessageSink>().Publish("Отчёт", "Всё работает");

            var mail = _host.Smtp.ReceivedEmail.Single();
            Assert.Equal("smev@localhost", mail.FromAddress.Address);
            Assert.Equal("admin@localhost", mail.ToAddresses.Single().Address);
            Assert.Equal("Всё работает", mail.MessageParts[0].BodyData.Trim());
        }

        [Fact]
        public void MalformedRecipientIsLoggedNotThrown()
        {
            _host.Smtp.ClearReceivedEmail();
            // Uses the live test server, so the bad recipient is the only thing that can make
            // sending fail.
            var settings = new SmtpSettings { Host = "127.0.0.1", Port = _host.Smtp.Configuration.Port, From = "smev@localhost", To = "not an address" };
            var logger = new ListLogger<SmtpMailSender>();

            new SmtpMailSender(new TestOptions<Configuration>(new Configuration { MailSettings = settings }), logger).Publish("s", "t");

            // The failure is logged under that message prefix instead of thrown, and no mail
            // reaches the server.
            Assert.Contains(logger.Messages, x => x.StartsWith("Ошибка при отправке письма"));
            Assert.Empty(_host.Smtp.ReceivedEmail);
        }
    }
}

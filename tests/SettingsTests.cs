/*
 * Exercises the settings HTTP API of a running program host: reading the whole configuration or
 * one section, and saving either back. Responses use camelCase keys while the saved
 * appsettings.json uses PascalCase, so tests read through the API and then check the file
 * directly. Saves change state shared with other tests in the "host" collection, so DisposeAsync
 * restores the file and waits for the host to report the original input path before the next test
 * runs.
 */
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Smev.Tests
{
    /// <summary>
    /// The settings actions; each save rewrites the program's appsettings.json, which is put back
    /// and reloaded after the test.
    /// </summary>
    [Collection("host")]
    public class SettingsTests : IAsyncLifetime
    {
        /// <summary>
        /// Fixture of the "host" collection; xUnit hands the same instance to every class in that
        /// collection, so a save made here is visible to the other tests.
        /// </summary>
        private readonly ProgramHost _host;

        public SettingsTests(ProgramHost host) => _host = host;

        /// <summary>
        /// Nothing needs preparing; the interface is implemented for DisposeAsync.
        /// </summary>
        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            _host.RestoreSettings();
            // The host reloads asynchronously, so without this wait the next test could still read
            // the value saved here.
            await WaitForInputPath("Input");
        }

        /// <summary>
        /// Both read endpoints wrap their payload in a "settings" property, which this unwraps.
        /// </summary>
        private async Task<JToken> Settings(string url) => JToken.Parse(await _host.Client.GetStringAsync(url))["settings"];

        private Task<HttpResponseMessage> Put(string url, JToken body) =>
            _host.Client.PutAsync(url, new StringContent(body.ToString(), Encoding.UTF8, "application/json"));

        /// <summary>
        /// Reads the file as written, under its "Configuration" root, independent of what the host
        /// holds in memory.
        /// </summary>
        private static JObject SavedConfiguration() => (JObject)JObject.Parse(File.ReadAllText(ProgramHost.SettingsFile))["Configuration"];

        /// <summary>
        /// The host reloads the file it reads after a save; the change shows up once it has.
        /// </summary>
        private async Task<string> WaitForInputPath(string expected)
        {
            string inputPath = null;
            // Polls at most 50 times with a 100 ms pause after each read, about five seconds in
            // all. On timeout it returns the last value seen, so the caller's assertion reports
            // what the host actually had.
            for (int i = 0; i < 50 && inputPath != expected; i++, await Task.Delay(100))
                inputPath = (string)(await Settings("/api/settings/currentConfig"))["smevConfig"]["inputPath"];
            return inputPath;
        }

        [Fact]
        public async Task CurrentConfigHasEverySection()
        {
            var settings = await Settings("/api/settings/currentConfig");

            // One value per section shows that each section is present in the camelCase response.
            Assert.Equal("TestProvider", (string)settings["providersList"][0]["name"]);
            // The consumers list is present but empty.
            Assert.Empty(settings["consumersList"]);
            Assert.Equal("Input", (string)settings["smevConfig"]["inputPath"]);
            Assert.Equal("ArchiveFilesJob", (string)settings["jobsConfig"]["jobMetadataConfig"][0]["jobName"]);
            Assert.Equal("SmevScheduler", (string)settings["quartz"]["quartz.scheduler.instanceName"]);
            Assert.Equal("127.0.0.1", (string)settings["mailSettings"]["host"]);
            Assert.Equal("Profiler", (string)settings["wcfSetting"]["endpoints"][0]["behaviorConfiguration"][0]["instanceParams"][0]["logType"]);
            Assert.True((bool)settings["logJobSetting"]["enabled"]);
        }

        [Fact]
        public async Task SectionConfigReturnsTheSectionOrAnErrorForAnUnknownName()
        {
            var section = await Settings("/api/settings/sectionConfig?nameSection=SmevConfig");
            var unknown = await _host.Client.GetAsync("/api/settings/sectionConfig?nameSection=Nothing");

            Assert.Equal("Output", (string)section["outputPath"]);
            // An unknown section name is answered with 500 and a plain-text message, not 404.
            Assert.Equal(HttpStatusCode.InternalServerError, unknown.StatusCode);
            Assert.Equal("Unknown Property Name", await unknown.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task SaveConfigRewritesTheFileAndKeepsEverythingElse()
        {
            // Logging sits outside the Configuration root, so a save must leave it untouched. It
            // is captured before the request for comparison afterwards.
            var logging = JObject.Parse(File.ReadAllText(ProgramHost.SettingsFile))["Logging"];
            var settings = await Settings("/api/settings/currentConfig");
            settings["smevConfig"]["inputPath"] = "Input2";

            var response = await Put("/api/settings/saveConfig", settings);

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            var saved = SavedConfiguration();
            Assert.Equal("Input2", (string)saved["SmevConfig"]["InputPath"]);
            Assert.True(JToken.DeepEquals(logging, JObject.Parse(File.ReadAllText(ProgramHost.SettingsFile))["Logging"]));
            // SourceDir and the connection string come from the host's own setup, so these checks
            // show the round trip kept values the test never edited.
            Assert.Equal(_host.ArchiveSource, (string)saved["LogJobSetting"]["SourceDir"]);
            Assert.Equal("127.0.0.1", (string)saved["MailSettings"]["Host"]);
            Assert.Equal("LoggingBehavior", (string)saved["WcfSetting"]["Endpoints"][0]["BehaviorConfiguration"][0]["Name"]);
            Assert.Equal("Profiler", (string)saved["WcfSetting"]["Endpoints"][0]["BehaviorConfiguration"][0]["InstanceParams"][0]["LogType"]);
            Assert.Equal(_host.ConnectionString, (string)saved["SmevConfig"]["ConnectionString"]);
            // ConfigurationManager caches sections; the refresh forces appSettings to be re-read,
            // so the check sees the value the save wrote there too.
            ConfigurationManager.RefreshSection("appSettings");
            Assert.Equal("Input2", ConfigurationManager.AppSettings["InputPath"]);
            Assert.Equal("Input2", await WaitForInputPath("Input2"));
        }

        [Fact]
        public async Task SaveConfigWithoutSmevConfigIsRejected()
        {
            var settings = await Settings("/api/settings/currentConfig");
            ((JObject)settings).Remove("smevConfig");

            var response = await Put("/api/settings/saveConfig", settings);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("Не заполнена секция SmevConfig", await response.Content.ReadAsStringAsync());
            // The file still holds the original "Input", so a rejected save writes nothing.
            Assert.Equal("Input", (string)SavedConfiguration()["SmevConfig"]["InputPath"]);
        }

        [Fact]
        public async Task SaveSectionConfigRewritesThatSection()
        {
            var section = await Settings("/api/settings/sectionConfig?nameSection=SmevConfig");
            section["inputPath"] = "Input3";

            // This endpoint takes sectionName, while the read endpoint takes nameSection.
            var response = await Put("/api/settings/saveSectionConfig?sectionName=SmevConfig", section);

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            var saved = SavedConfiguration();
            Assert.Equal("Input3", (string)saved["SmevConfig"]["InputPath"]);
            // ProvidersList surviving shows that only the named section was replaced.
            Assert.Equal("TestProvider", (string)saved["ProvidersList"][0]["Name"]);
            Assert.Equal("Input3", await WaitForInputPath("Input3"));
        }
    }
}

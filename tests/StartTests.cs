/*
 * Smoke test that the shared host is serving the API through Swagger and has started the actor
 * system and its work, storage and log folders.
 */
using Smev.Server;
using Smev.Server.Actors;
using Xunit;

namespace Smev.Tests
{
    [Collection("host")]
    public class StartTests
    {
        private readonly ProgramHost _host;

        public StartTests(ProgramHost host) => _host = host;

        [Fact]
        public async Task ProgramHostStartsEverythingAndServesSwagger()
        {
            var swagger = await _host.Client.GetStringAsync("/swagger/v1/swagger.json");

            Assert.Contains("/api/dashboard/info", swagger);
            Assert.Contains("/api/settings/currentConfig", swagger);
            Assert.NotNull(SmevActorSystem.Current);
            Assert.True(Directory.Exists(StorageHelper.WorkFolder));
            Assert.True(Directory.Exists(Path.Combine(_host.Root, "Storage")));
            // Logs must already contain a file, not merely exist.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_host.Root, "Logs")));
        }
    }
}

/*
 * End-to-end checks of the dashboard API against the data ProgramHost seeds: six requests dated
 * relative to today, three events, one stored file and two files in Work. The expected numbers
 * follow from those dates and statuses. Queries go through the real HTTP client, so routing, model
 * binding and ExceptionMiddleware are part of each test.
 */
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Smev.Tests
{
    /// <summary>
    /// The dashboard actions over the data that ProgramHost seeds (see ProgramHost.Seed).
    /// </summary>
    [Collection("host")]
    public class DashboardTests
    {
        private readonly ProgramHost _host;

        public DashboardTests(ProgramHost host) => _host = host;

        private async Task<JToken> Get(string url) => JToken.Parse(await _host.Client.GetStringAsync(url));

        /// <summary>
        /// Formats a day offset from today the way the date filters expect, for example -5 gives
        /// the date five days ago.
        /// </summary>
        private static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        [Fact]
        public async Task InfoCountsDayWeekMonthAndRowsPerDay()
        {
            var info = await Get("/api/dashboard/info");

            // Today has three requests: two with status 0 counted as received and one with status
            // 3 counted as an error.
            Assert.Equal(new[] { 3, 2, 1 }, Counters(info["dayInfo"]));
            // The week adds the status 0 Alpha from five days ago, giving 4, 3 and 1.
            Assert.Equal(new[] { 4, 3, 1 }, Counters(info["weekInfo"]));
            // The month adds Gamma with status 3 from twenty days ago, giving 5, 3 and 2; Delta,
            // forty days old, falls outside.
            Assert.Equal(new[] { 5, 3, 2 }, Counters(info["monthInfo"]));
            // Aliases f0, f1 and f2 cover only the names seen in the month, in order, so Delta
            // gets none.
            Assert.Equal(new[] { "f0:Alpha", "f1:Beta", "f2:Gamma" }, info["meta"].Select(x => $"{x["alias"]}:{x["name"]}"));
            var data = info["data"].ToList();
            // Rows exist only for days with requests, oldest first: twenty days ago, five days ago
            // and today.
            Assert.Equal(3, data.Count);
            Assert.Equal(DateTime.Today.ToString("dd.MM"), (string)data[2]["dt"]);
            // Today's row counts two Alpha, one Beta and no Gamma.
            Assert.Equal(new[] { 2, 1, 0 }, new[] { (int)data[2]["f0"], (int)data[2]["f1"], (int)data[2]["f2"] });
            Assert.Equal(1, (int)data[0]["f2"]);
        }

        private static int[] Counters(JToken counter) =>
            new[] { (int)counter["countAll"], (int)counter["countReceived"], (int)counter["countError"] };

        [Fact]
        public async Task InWorkListsStoredRequestsNamedByExchangeOrProvider()
        {
            // The request without an ExchangeName is expected to appear under a provider name
            // instead.
            var names = (await Get("/api/dashboard/inwork")).Select(x => (string)x["Name"]).ToList();

            Assert.Contains("Exchange1", names);
            Assert.Contains("TestProvider", names);
        }

        [Fact]
        public async Task HistoryPagesWithTotal()
        {
            // Page index 1 with size 2 returns the third and fourth requests, while total still
            // counts all six.
            var page = await Get("/api/dashboard/history/1/2");

            Assert.Equal(6, (int)page["total"]);
            Assert.Equal(2, page["content"].Count());
        }

        [Fact]
        public async Task EventsPageWithTotal()
        {
            // A title value matches by prefix, so seed- picks up all three seeded events.
            var page = await Get("/api/dashboard/events/0/100?search[0].field=title&search[0].value=seed-");

            Assert.Equal(3, (int)page["total"]);
        }

        [Theory]
        [InlineData("search[0].field=CreateDate&search[0].value={-6},{0}", 4)]
        [InlineData("search[0].field=CreateDate&search[0].value={-5}", 1)]
        [InlineData("search[0].field=Status&search[0].value=3", 2)]
        [InlineData("search[0].field=Name&search[0].value=Alpha,Beta", 4)]
        [InlineData("search[0].field=Name&search[0].value=Alpha&search[1].field=Status&search[1].value=0", 2)]
        [InlineData("search[0].field=Name&search[0].value=Alpha,Gamma&search[1].field=CreateDate&search[1].value={-30},{-1}", 2)]
        public async Task HistoryFilters(string query, int total)
        {
            // Replaces each {n} placeholder with the date n days from today before sending the
            // query.
            for (int i = -30; i <= 0; i++)
                query = query.Replace("{" + i + "}", Day(i));

            var page = await Get("/api/dashboard/history/0/100?" + query);

            // Worked totals: -6 to 0 gives today's three plus the one from five days ago; a range
            // ending at -1 excludes today's Alphas, so the end day is inclusive but today is out.
            Assert.Equal(total, (int)page["total"]);
            Assert.Equal(total, page["content"].Count());
        }

        [Fact]
        public async Task EventsTextFiltersStartWithOrListValues()
        {
            // Comma-separated titles match any listed value; two filters on different fields must
            // both hold.
            var list = await Get("/api/dashboard/events/0/100?search[0].field=title&search[0].value=seed-start,seed-error");
            var both = await Get("/api/dashboard/events/0/100?search[0].field=title&search[0].value=seed-r&search[1].field=text&search[1].value=b");

            Assert.Equal(new[] { "seed-error", "seed-start" }, list["content"].Select(x => (string)x["title"]).OrderBy(x => x));
            // Only seed-request starts with seed-r and has text b.
            Assert.Equal("seed-request", (string)both["content"].Single()["title"]);
        }

        [Fact]
        public async Task HistoryOrdersByColumnBothWays()
        {
            var asc = await Get("/api/dashboard/history/0/100?order[0].field=CreateDate&order[0].desc=false");
            var desc = await Get("/api/dashboard/history/0/2?search[0].field=Status&search[0].value=0&order[0].field=CreateDate&order[0].desc=true");

            // Ascending by date puts the forty-day-old Delta first.
            Assert.Equal("Delta", (string)asc["content"].First()["Name"]);
            // Status 0 requests are Alpha today, Beta today and Alpha five days ago; descending,
            // the first page of two is Beta, then the Alpha from today.
            Assert.Equal(new[] { "Beta", "Alpha" }, desc["content"].Select(x => (string)x["Name"]));
            Assert.Equal(3, (int)desc["total"]);
        }

        [Fact]
        public async Task BadFilterValueIsAnErrorResponse()
        {
            var response = await _host.Client.GetAsync("/api/dashboard/history/0/10?search[0].field=CreateDate&search[0].value=not-a-date");

            // The failed date parse reaches ExceptionMiddleware, whose body is the exception
            // message, here the field name.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("CreateDate", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task TypesAreSortedNamesAndFourStatuses()
        {
            var types = await Get("/api/dashboard/types");

            // Names are distinct and sorted, and include Delta even though it is older than a
            // month.
            Assert.Equal(new[] { "Alpha", "Beta", "Delta", "Gamma" }, types["names"].Select(x => (string)x));
            Assert.Equal(new[] { 0, 1, 2, 3 }, types["statuses"].Select(x => (int)x["id"]));
        }

        [Fact]
        public async Task FileReturnsStoredBytesOrNotFound()
        {
            var response = await _host.Client.GetAsync("/api/dashboard/file?fileId=doc-1");
            var missing = await _host.Client.GetAsync("/api/dashboard/file?fileId=none");

            // The stored bytes come back with the name and media type recorded at upload.
            Assert.Equal(new byte[] { 1, 2, 3 }, await response.Content.ReadAsByteArrayAsync());
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("report.txt", response.Content.Headers.ContentDisposition.FileName);
            // An unknown file id gives 404 rather than an error.
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        }
    }
}

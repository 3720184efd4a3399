/*
 * Serves a monitoring dashboard over HTTP: summary and per-day chart data, the requests currently
 * held in memory, paged history and event lists, request type and status lookups, and downloads of
 * stored files. Each action that reads the LiteDB database opens it from the configured connection
 * string and disposes it before returning. The history and events actions both go through GetPage,
 * which turns query-string filters into LiteDB queries; GetBsonValue converts each filter value to
 * the type of its field. The in-memory list is read from StorageHelper.Requests instead of the
 * database.
 */
using AutoMapper;
using LiteDB;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smev.Server;
using Smev.Server.Models;
using Smev.Server.Models.Controllers;
using Smev.WebApi;
using Swashbuckle.AspNetCore.Annotations;
using System.Security.Cryptography;
using VCLib.Smev.Utils;

namespace Smev.WebApi;

/// <summary>
/// Each action's route is its ActionName under api/dashboard, so Info answers api/dashboard/info
/// and GetHistory answers api/dashboard/history/{skip}/{limit}.
/// </summary>
[Route("api/dashboard/[action]")]
[ApiController]
public class DashboardController : BaseApiController
{
    /// <summary>
    /// Read once from SmevConfig in the constructor; every action opens its own LiteDatabase with
    /// it rather than keeping one open.
    /// </summary>
    private readonly string _connectionString;

    public DashboardController(IOptions<SmevConfig> options)
        : base()
    {
        _connectionString = options.Value.ConnectionString;
    }

    [ActionName("info")]
    [HttpGet]
    public IActionResult Info()
    {
        JObject results = [];

        using (var db = new LiteDatabase(_connectionString))
        {
            // Both bounds start at local midnight, so "day" means since midnight today rather than
            // the last 24 hours.
            var dt = DateTime.Now.Date;
            // Same value as dt.AddMonths(-1) used for the month counters, so the chart covers the
            // same window as monthInfo.
            var dtMonth = DateTime.Now.Date.AddMonths(-1);
            var types = new List<string>();

            var requests = db.GetCollection<SmevRequestInfo>("requests");
            int dayLoad = requests.Count(x => x.CreateDate >= dt);
            // Each window counts all requests plus those with Status 0 (reported as countReceived)
            // and Status 3 (countError); other statuses add only to countAll.
            int dayWorked = requests.Count(x => x.CreateDate >= dt && x.Status == 0);
            int dayError = requests.Count(x => x.CreateDate >= dt && x.Status == 3);

            int loadWeek = requests.Count(x => x.CreateDate >= dt.AddDays(-7));
            int weekWorked = requests.Count(x => x.CreateDate >= dt.AddDays(-7) && x.Status == 0);
            int weekError = requests.Count(x => x.CreateDate >= dt.AddDays(-7) && x.Status == 3);

            int loadMonth = requests.Count(x => x.CreateDate >= dt.AddMonths(-1));
            int monthWorked = requests.Count(x => x.CreateDate >= dt.AddMonths(-1) && x.Status == 0);
            int monthError = requests.Count(x => x.CreateDate >= dt.AddMonths(-1) && x.Status == 3);

            // Groups last month's requests by calendar day in ascending order; each group becomes
            // one chart row below.
            var res = requests.Find(x => x.CreateDate >= dtMonth).GroupBy((x) => x.CreateDate.Date).OrderBy((x) => x.Key);
            // Collects the distinct request names of the month, sorted, so column order is stable;
            // a day with no requests gets no row at all.
            types.AddRange(requests.Find(x => x.CreateDate >= dtMonth).GroupBy((x) => x.Name).OrderBy((x) => x.Key).Select((x) => x.Key).ToList());

            results.Add("dayInfo", JToken.FromObject(new InfoCounter { countAll = dayLoad, countReceived = dayWorked, countError = dayError }));
            results.Add("weekInfo", JToken.FromObject(new InfoCounter { countAll = loadWeek, countReceived = weekWorked, countError = weekError }));
            results.Add("monthInfo", JToken.FromObject(new InfoCounter { countAll = loadMonth, countReceived = monthWorked, countError = monthError }));

            JArray meta = [];
            JArray data = [];

            for (int i = 0; i < types.Count; i++)
            {
                // Names are exposed through positional aliases f0, f1, ..., so the client maps a
                // row's keys back to names through meta instead of using names as JSON keys.
                meta.Add(JToken.FromObject(new Alias { alias = $"f{i}", name = types[i] }));
            }

            results.Add("meta", meta);

            foreach (var gr in res)
            {
                var typeGr = gr.GroupBy(x => x.Name);

                JObject row = [];

                // The day label has no year, so matching labels from different years would look
                // alike; a one-month window keeps that from occurring.
                row.Add("dt", gr.Key.Date.ToString("dd.MM"));
                for (int i = 0; i < types.Count; ++i)
                {
                    var typeItem = typeGr.FirstOrDefault(x => x.Key == types[i]);

                    // Types absent on that day still get a column with 0, so every row has the
                    // same keys; with types A and B and a day with three A requests, the row is
                    // dt, f0 = 3, f1 = 0.
                    row.Add($"f{i}", typeItem == null ? 0 : typeItem.Count());
                }
                data.Add(row);
            }
            results.Add("data", data);
        }


        return new JsonStringResult(JsonConvert.SerializeObject(results));
    }

    [ActionName("inwork")]
    [HttpGet]
    public IActionResult GetInWork()
    {
        try
        {
            // Ids are built from the key order at this moment, not stored, so the same request can
            // get a different Id on a later call.
            var keys = StorageHelper.Requests.Keys.ToList();

            var res = StorageHelper.Requests.Select((x) => 
            {
                // The fallback name joins the root element's namespace URI, local name and version
                // with underscores; when XmlContent is null both XML parts are empty, giving a
                // value like "__" plus the version.
                string udrId = $"{x.Value.XmlContent?.GetElement()?.NamespaceURI}_{x.Value.XmlContent?.GetElement()?.LocalName}_{x.Value.Version}";

                var folderType = Smev.Server.Trees.Folders.FolderManager.FindFolderData(null, udrId, string.Empty);

                return new SmevRequestInfo
                {
                    Id = keys.IndexOf(x.Key) + 1,
                    CreateDate = x.Value.CreateDate,
                    MessageID = x.Value.MessageID,
                    ReplyTo = x.Value.ReplyTo,
                    Status = 0,
                    Version = x.Value.Version,
                    Name = x.Value.ExchangeName ?? folderType?.Name ?? udrId,
                };
            }).ToList();

            var settings = new JsonSerializerSettings();
            settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";

            return new JsonStringResult(JsonConvert.SerializeObject(res, settings));
        }
        catch (Exception e)
        {
            // The original exception is serialized into the message of a new plain Exception, so
            // callers see it only as JSON text.
            throw new Exception(JsonConvert.SerializeObject(e));
        }
    }

    [ActionName("history")]
    [HttpGet("{skip:int=0}/{limit:int=100}")]
    public IActionResult GetHistory(int skip, int limit, [FromQuery] List<FilterInfo> search, [FromQuery] List<OrderInfo> order)
    {
        return GetPage<SmevRequestInfo>("requests", skip, limit, search, order, ["CreateDate", "ReplyDate"]);
    }

    [ActionName("events")]
    [HttpGet("{skip:int=0}/{limit:int=100}")]
    public IActionResult GetEvents(int skip, int limit, [FromQuery] List<FilterInfo> search, [FromQuery] List<OrderInfo> order)
    {
        return GetPage<InfoMessage>("events", skip, limit, search, order, ["date"], ["text", "title"]);
    }

    /// <summary>
    /// Filters combine with AND across entries; within one entry a comma-separated value becomes a
    /// range for date fields, an IN list for text fields and an OR of equalities otherwise. Results
    /// are paged with skip and limit, and total counts every match of the filter regardless of
    /// paging.
    /// </summary>
    private JsonStringResult GetPage<T>(string collectionName, int skip, int limit, List<FilterInfo> search, List<OrderInfo> order, IEnumerable<string> dateFields = null, IEnumerable<string> textFields = null)
    {
        using (var db = new LiteDatabase(_connectionString))
        {
            var requests = db.GetCollection<T>(collectionName);
            IEnumerable<T> entities = null;
            BsonExpression query = null;

            long totalCount;

            if (search != null && search.Count > 0)
            {
                if (search.Count == 1)
                {
                    if (dateFields != null && dateFields.Contains(search[0].field))
                    {
                        if (search[0].value.Contains(","))
                        {
                            var dts = search[0].value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            // With two comma-separated dates, the range runs from the first to the
                            // last plus one day, so a last date parsed as midnight includes that
                            // whole day; values between the first and last are ignored.
                            query = Query.Between(search[0].field, GetBsonValue(search[0].field, dts[0]), GetBsonValue(search[0].field, dts[^1]).AsDateTime.AddDays(1));
                        }
                        else
                        {
                            query = Query.EQ(search[0].field, GetBsonValue(search[0].field, search[0].value));
                        }
                    }
                    else if (textFields != null && textFields.Contains(search[0].field))
                    {
                        if (search[0].value.Contains(","))
                        {
                            var txts = search[0].value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            query = Query.In(search[0].field, new BsonArray(txts.Select(x => GetBsonValue(search[0].field, x))));
                        }
                        else
                        {
                            // A single text value matches by prefix, whereas several values must
                            // match exactly through IN.
                            query = Query.StartsWith(search[0].field, GetBsonValue(search[0].field, search[0].value).AsString);
                        }
                    }
                    else if (search[0].value.Contains(","))
                    {
                        query = Query.Or(
                            search[0].value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(x => Query.EQ(search[0].field, GetBsonValue(search[0].field, x))).ToArray());
                    }
                    else
                    {
                        query = Query.EQ(search[0].field, GetBsonValue(search[0].field, search[0].value));
                    }
                }
                else
                {
                    // Builds the same per-field clause as the single-filter branch for every entry
                    // and requires all of them.
                    query = Query.And(search.Select(x =>
                        {
                            if (dateFields != null && dateFields.Contains(x.field))
                            {
                                if (x.value.Contains(","))
                                {
                                    var dts = x.value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                    return Query.Between(x.field, GetBsonValue(x.field, dts[0]),
                                        GetBsonValue(x.field, dts[^1]).AsDateTime.AddDays(1));
                                }
                                return Query.EQ(x.field, GetBsonValue(x.field, x.value));

                            }
                            if (textFields != null && textFields.Contains(x.field))
                            {
                                if (x.value.Contains(","))
                                {
                                    var txts = x.value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                    return Query.In(x.field, new BsonArray(txts.Select(y => GetBsonValue(x.field, y))));
                                }
                                return Query.StartsWith(x.field, GetBsonValue(x.field, x.value).AsString);
                            }
                            if (x.value.Contains(","))
                            {
                                return Query.Or(
                                    x.value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(k => Query.EQ(x.field, GetBsonValue(x.field, k))).ToArray());
                            }
                            return Query.EQ(x.field, GetBsonValue(x.field, x.value));
                        }
                        ).ToArray());
                }
            }

            var pageQuery = Query.All();

            if (order != null && order.Count > 0)
            {
                // Ensures an index on the sort field before ordering by it; only the first order
                // entry is used.
                requests.EnsureIndex(order[0].field);

                pageQuery = Query.All(order[0].field, order[0].desc ? Query.Descending : Query.Ascending);
            }

            if (query != null)
            {
                // The filter is attached to the sorted or unsorted query, so ordering and
                // filtering apply together before skip and limit.
                pageQuery.Where.Add(query);
            }

            entities = requests.Find(pageQuery, skip, limit);

            // Counting repeats the filter without paging, giving the client the full match count
            // for its pager.
            totalCount = query == null ? requests.LongCount() : requests.LongCount(query);

            var result = new ResultGetPage();
            result.total = totalCount;
            result.content = entities;
            var settings = new JsonSerializerSettings();
            settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            return new JsonStringResult(JsonConvert.SerializeObject(result, settings));
        }
    }

    [ActionName("types")]
    [HttpGet]
    public IActionResult GetTypes()
    {
        using (var db = new LiteDatabase(_connectionString))
        {
            var requests = db.GetCollection<SmevRequestInfo>("requests");
            // Loads every request only to get distinct names; the sorted list matches the type
            // columns Info produces.
            var arr = requests.Find(Query.All(), 0, int.MaxValue).GroupBy((x) => x.Name).Select(x => x.Key).ToList();
            arr.Sort();

            var statuses = new List<Status>();

            // Ids 0 and 3 are the statuses Info counts as received and as errors.
            statuses.Add(new Status { id = 0, name = "Принят" });
            statuses.Add(new Status { id = 1, name = "Обработан" });
            statuses.Add(new Status { id = 2, name = "Обработан (шаблон)" });
            statuses.Add(new Status { id = 3, name = "Ошибка" });

            return Json(new ResultGetTypes() { Names = arr, Statuses = statuses });
        }
    }
    [ActionName("file")]
    [HttpGet("")]
    public IActionResult DownloadFile([FromQuery] string fileId)
    {
        using (var db = new LiteDatabase(_connectionString))
        {
            // A missing id returns 404 instead of letting Download fail.
            if (db.FileStorage.Exists(fileId))
            {
                using (var stream = new MemoryStream())
                {
                    var att = db.FileStorage.Download(fileId, stream);
                    // Rewinds after the download wrote to the stream, although ToArray copies the
                    // whole buffer regardless of position.
                    stream.Seek(0, SeekOrigin.Begin);

                    return File(stream.ToArray(), att.MimeType, att.Filename);
                }
            }

            return NotFound();
        }
    }

    /// <summary>
    /// Status values parse as integers and the three date field names parse as DateTime; any other
    /// field stays a string. A Status or date value that fails to parse falls through to the
    /// ArgumentException carrying the field name, so one bad filter value fails the whole request.
    /// </summary>
    private static BsonValue GetBsonValue(string fieldName, string value)
    {
        if (fieldName == "Status")
        {
            if (int.TryParse(value, out int res))
            {
                return new BsonValue(res);
            }
        }
        else if (fieldName == "CreateDate" || fieldName == "ReplyDate" || fieldName == "date")
        {
            if (DateTime.TryParse(value, out DateTime dt))
            {
                return new BsonValue(dt);
            }
        }
        else
        {
            return new BsonValue(value);
        }

        throw new ArgumentException(fieldName);
    }
}

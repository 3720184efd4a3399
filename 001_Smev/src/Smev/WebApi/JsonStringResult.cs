using Microsoft.AspNetCore.Mvc;

namespace Smev.WebApi
{
    /// <summary>
    /// Ответ с готовой строкой JSON.
    /// </summary>
    public class JsonStringResult : ContentResult
    {
        public JsonStringResult(string json)
        {
            Content = json;
            ContentType = "application/json";
        }
    }
}

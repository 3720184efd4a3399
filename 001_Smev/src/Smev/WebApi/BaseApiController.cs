using Microsoft.AspNetCore.Mvc;

namespace Smev.WebApi
{
    /// <summary>
    /// Базовый контроллер веб-API.
    /// </summary>
    public abstract class BaseApiController : Controller
    {
    }
}

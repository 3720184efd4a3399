namespace Smev.Server.Models.Controllers
{
    using System.Collections;

    /// <summary>
    /// Контейнер, содержащий информацио о количестве запросов.
    /// </summary>
    class InfoCounter
    {
        /// <summary>
        /// Количество полученных ситемой запросов.
        /// </summary>
        public int countReceived { get; internal set; }

        /// <summary>
        /// Количество всех запросов.
        /// </summary>
        public int countAll { get; internal set; }

        /// <summary>
        /// Количество запросов содержащих ошибки.
        /// </summary>
        public int countError { get; internal set; }
    }

    /// <summary>
    /// Контейнер-класс, содержащий ссылко и наименование.
    /// </summary>
    class Alias
    {
        public string alias { get; internal set; }

        public string name { get; internal set; }
    }

    /// <summary>
    /// Контейнер-класс, содержит информацию по количеству, статусам и наименованием задач.
    /// </summary>
    class ResultGetTypes
    {
        /// <summary>
        /// Names and Statuses are separate lists; nothing in this class links an item in one to an
        /// item in the other.
        /// </summary>
        public List<string> Names = new List<string>();
        public List<Status> Statuses = new List<Status>();
    }
    /// <summary>
    /// Контейнер для содержания информации по datagrid.
    /// </summary>
    class ResultGetPage
    {
        /// <summary>
        /// Total count of matching rows, which may exceed the number of items in content when it
        /// holds just one page.
        /// </summary>
        public long total { get; internal set; }

        /// <summary>
        /// Left as a non-generic IEnumerable so one page holder can carry rows of any type.
        /// </summary>
        public IEnumerable content { get; internal set; }
    }

    /// <summary>
    /// Класс контейнер для информации о статусе задачи.
    /// </summary>
    class Status
    {
        public int id { get; internal set; }

        public string name { get; internal set; }
    }
}

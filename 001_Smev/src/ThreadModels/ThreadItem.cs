namespace ThreadModels
{
    /// <summary>
    /// Контейнер сообщения получения всех задач.
    /// </summary>
    public class ThreadItem
    {
        /// <summary>
        /// Key of the thread in Listener.ThreadList; StopThread looks the thread up by this value.
        /// </summary>
        public Guid Id { get; set; }

        public string? DataKind { get; set; }

        public string? Status { get; set; }
    }
}

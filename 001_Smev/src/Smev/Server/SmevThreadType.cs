namespace Smev.Server
{
    /// <summary>
    /// Вид потока
    /// </summary>
    public enum SmevThreadType
    {
        /// <summary>
        /// ожидание запроса из СМЭВ
        /// </summary>
        SmevRequestWaiting,
        /// <summary>
        /// ожидание ответа из СМЭВ
        /// </summary>
        SmevResponseWaiting,
        /// <summary>
        /// запрос от потребителя
        /// </summary>
        ConsumerRequest,
        /// <summary>
        /// ответ на запрос от провайдера
        /// </summary>
        ProviderResponse
    }

    /// <summary>
    /// Результат завершения выполнения потока
    /// </summary>
    public enum ThreadStatusInfo
    {
        /// <summary>
        /// запущен
        /// </summary>
        Started,
        /// <summary>
        /// остановлен
        /// </summary>
        Stopped,
        /// <summary>
        /// стадия завершена
        /// </summary>
        Ready,
        /// <summary>
        /// во время обработки была исключительная ситуация
        /// </summary>
        Cancelled
    }    
}

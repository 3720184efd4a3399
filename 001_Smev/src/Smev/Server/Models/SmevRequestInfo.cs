namespace Smev.Server.Models
{
    using System;

    /// <summary>
    /// Информация об исходящем сообщенен СМЭВ.
    /// </summary>
    public class SmevRequestInfo
    {
        /// <summary>
        /// Идентификатор сообщения.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Статус.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Идентификатор сообщения.
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// Дополнительный идентификатор сообщения.
        /// </summary>
        public string ReplyMessageID { get; set; }

        /// <summary>
        /// В ответ на.
        /// </summary>
        public string ReplyTo { get; set; }

        /// <summary>
        /// Версия взаимодействия.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Наименование ответа.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Текст ошибки.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Дата создания сообщения.
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Дата получения ответа.
        /// </summary>
        public DateTime? ReplyDate { get; set; }

        /// <summary>
        ///  Идентификатор получаемого файла.
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// Идентификатор полученного файла.
        /// </summary>
        public string ReplyFileId { get; set; }
    }
}

namespace Smev.Server.Models 
{
    using Smev.Server.Actors;

    /// <summary>
    /// Сообщение, содержащее информацию о текущем и предыдущих состояниях сообщения.
    /// </summary>
    public class StateMessage
    {
        /// <summary>
        /// файл.
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        /// путь до файла состояния сообщения.
        /// </summary>
        public string MessageStatePath { get; private set; }

        /// <summary>
        /// Текущее состояние.
        /// </summary>
        public GlobalMessageState CurrentState { get; private set; }

        /// <summary>
        /// Предыдущее состояние.
        /// </summary>
        public GlobalMessageState PreviousState { get; private set; }

        /// <summary>
        /// Описание состояния сообщения.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Информация о запущенной задачи.
        /// </summary>
        public SmevThreadInfo Info { get; set; }

        /// <summary>
        /// Конструктор StateMessage.
        /// </summary>
        /// <param name="filename">Имя файла.</param>
        /// <param name="currentMessageState">Текущее состояние.</param>
        public StateMessage(string filename, string messageStatePath, GlobalMessageState currentMessageState, GlobalMessageState previousMessageState = GlobalMessageState.Undefined, string description = "")
        {
            // Filename and MessageStatePath are set only here; their setters are private, so the
            // state cannot change after construction.
            this.Filename = filename;
            this.CurrentState = currentMessageState;
            this.Description = description;
            // When no previous state is given it defaults to GlobalMessageState.Undefined, meaning
            // this is the first recorded state.
            this.PreviousState = previousMessageState;
            this.MessageStatePath = messageStatePath;
        }
    }
}

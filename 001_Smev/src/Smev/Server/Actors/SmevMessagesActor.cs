using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Akka.Actor;
using LiteDB;
using Smev.Server.Models;

namespace Smev.Server.Actors
{
    /// <summary>
    /// Сохраняет уведомления журнала в базу и записывает файлы состояния сообщений.
    /// </summary>
    public class SmevMessagesActor : ReceiveActor
    {
        private readonly string _connectionString;

        /// <summary>
        /// База открывается на каждое сообщение, чтобы веб-API мог читать её в это же время.
        /// </summary>
        /// <param name="connectionString">Строка подключения LiteDB.</param>
        /// <param name="host">Адрес веб-API сервиса.</param>
        public SmevMessagesActor(string connectionString, string host)
        {
            _connectionString = connectionString;

            Receive<InfoMessage>(message =>
            {
                using (var db = new LiteDatabase(_connectionString))
                {
                    db.GetCollection<InfoMessage>("events").Insert(message);
                }
            });

            Receive<StateMessage>(message =>
            {
                if (string.IsNullOrEmpty(message.MessageStatePath))
                    return;

                var state = typeof(GlobalMessageState).GetField(message.CurrentState.ToString())
                    .GetCustomAttribute<EnumMemberAttribute>()?.Value ?? message.CurrentState.ToString();

                Directory.CreateDirectory(message.MessageStatePath);
                File.WriteAllText(Path.Combine(message.MessageStatePath, Path.GetFileName(message.Filename) + ".txt"),
                    state + System.Environment.NewLine + message.Description);
            });
        }
    }
}

using System.Net.WebSockets;
using System.Text;
using Akka.Actor;
using Newtonsoft.Json;
using Smev.Server.Interfaces;

namespace Smev.WebApi;

/// <summary>
/// Передаёт события интерфейса в веб-сокет клиента текстом JSON.
/// </summary>
public class WebSocketActor : ReceiveActor
{
    private readonly WebSocket _webSocket;

    public WebSocketActor(WebSocket webSocket)
    {
        _webSocket = webSocket;

        ReceiveAsync<IUIEvent>(Send);
        ReceiveAsync<EventArgs>(Send);
    }

    /// <summary>
    /// Когда сокет уже не открыт, актор останавливается.
    /// </summary>
    private async Task Send(object message)
    {
        if (_webSocket.State != WebSocketState.Open)
        {
            Context.Stop(Self);
            return;
        }

        var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
        await _webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
    }
}

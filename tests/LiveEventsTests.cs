/*
 * End-to-end checks of the web socket channel and the actor event stream. Messages published to
 * SmevActorSystem.Current are expected on every connected socket. Info messages also land in the
 * events list, state messages write state files, and ProfilerLogHandler turns a SOAP message into
 * a trace row. Each socket is served by an actor under /user, and the last test counts those
 * actors to see a closed client's actor stop. Connect waits for an echo, so a test never publishes
 * before the new client can receive.
 */
using System.Net;
using System.Net.WebSockets;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using Akka.Actor;
using Newtonsoft.Json.Linq;
using Smev.Server;
using Smev.Server.Actors;
using Smev.Server.Models;
using Xunit;

namespace Smev.Tests
{
    [Collection("host")]
    public class LiveEventsTests
    {
        private readonly ProgramHost _host;

        public LiveEventsTests(ProgramHost host) => _host = host;

        /// <summary>
        /// A connected client; the echo answered means its actor is subscribed.
        /// </summary>
        private async Task<ClientWebSocket> Connect()
        {
            var socket = new ClientWebSocket();
            // Replacing http with ws turns the base address into the socket URL, and https would
            // become wss.
            await socket.ConnectAsync(new Uri(_host.Client.BaseAddress.ToString().Replace("http", "ws") + "ws"), CancellationToken.None);
            await Send(socket, "ping");
            Assert.Equal("ping", await Receive(socket));
            return socket;
        }

        private static Task Send(ClientWebSocket socket, string text) =>
            socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);

        private static async Task<string> Receive(ClientWebSocket socket)
        {
            var buffer = new byte[64 * 1024];
            // The ten-second token makes a missing message fail the test instead of hanging it.
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var result = await socket.ReceiveAsync(buffer, timeout.Token);
            return Encoding.UTF8.GetString(buffer, 0, result.Count);
        }

        private static async Task Close(ClientWebSocket socket) =>
            await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);

        [Fact]
        public async Task WebSocketEchoesAndPlainGetIsBadRequest()
        {
            var socket = await Connect();
            await Send(socket, "hello");

            Assert.Equal("hello", await Receive(socket));
            // A plain GET without upgrade headers is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await _host.Client.GetAsync("/ws")).StatusCode);
            await Close(socket);
        }

        [Fact]
        public async Task InfoMessageReachesClientAndEvents()
        {
            var socket = await Connect();

            // Published straight to the event stream without HTTP; the client gets it as JSON with
            // the enum written as its name.
            SmevActorSystem.Current.EventStream.Publish(new InfoMessage { type = MessageType.warning, title = "live-info", text = "t" });

            var received = JObject.Parse(await Receive(socket));
            Assert.Equal("live-info", (string)received["title"]);
            Assert.Equal("warning", (string)received["type"]);
            var total = 0;
            // The event is stored asynchronously, so the search is retried up to 50 times, 100 ms
            // apart, until the title is found.
            for (int i = 0; i < 50 && total == 0; i++, await Task.Delay(100))
                total = (int)JObject.Parse(await _host.Client.GetStringAsync("/api/dashboard/events/0/10?search[0].field=title&search[0].value=live-info"))["total"];
            Assert.Equal(1, total);
            await Close(socket);
        }

        [Fact]
        public async Task StateMessageWritesTheStateFile()
        {
            var folder = Path.Combine(_host.Root, "States");

            // The state file is named after the request file plus .txt inside the given folder,
            // with the state text and the description on separate lines.
            SmevActorSystem.Current.EventStream.Publish(new StateMessage("in/Request_1.xml", folder, GlobalMessageState.MessageIsSend, description: "id 42"));

            var file = Path.Combine(folder, "Request_1.xml.txt");
            for (int i = 0; i < 50 && !File.Exists(file); i++)
                await Task.Delay(100);
            Assert.Equal(new[] { "Сообщение отправлено", "id 42" }, File.ReadAllLines(file));
        }

        [Fact]
        public async Task ProfilerLogHandlerPublishesTraceRow()
        {
            var socket = await Connect();
            var body = "<GetRequestRequest xmlns=\"urn://smev\"><MessageTypeSelector><Timestamp>2026-12-01T10:00:00</Timestamp></MessageTypeSelector></GetRequestRequest>";
            var message = Message.CreateMessage(MessageVersion.Soap11, "urn:GetRequest", XmlReader.Create(new StringReader(body)));

            // The action is the body's root element name followed by the selector's Timestamp in
            // parentheses.
            new ProfilerLogHandler("").MessageReceive(MessageType.info, message);

            var row = JObject.Parse(await Receive(socket));
            Assert.Equal("GetRequestRequest (2026-12-01T10:00:00)", (string)row["action"]);
            Assert.Equal("message", (string)row["traceType"]);
            Assert.Equal("info", (string)row["messageType"]);
            Assert.Contains("<GetRequestRequest xmlns=\"urn://smev\">", (string)row["content"]);
            await Close(socket);
        }

        [Fact]
        public async Task PreflightAndOrdinaryResponsesCarryCorsHeaders()
        {
            // The preflight to a PUT endpoint is answered by OptionsMiddleware, while the ordinary
            // GET goes through the CORS policy, which answers any origin with a wildcard.
            var preflight = new HttpRequestMessage(HttpMethod.Options, "/api/settings/saveConfig");
            preflight.Headers.Add("Origin", "http://ui.localhost");
            preflight.Headers.Add("Access-Control-Request-Method", "PUT");
            var ordinary = new HttpRequestMessage(HttpMethod.Get, "/api/dashboard/types");
            ordinary.Headers.Add("Origin", "http://ui.localhost");

            var answer = await _host.Client.SendAsync(preflight);
            var response = await _host.Client.SendAsync(ordinary);

            Assert.True(answer.IsSuccessStatusCode);
            Assert.Equal("*", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Contains("PUT", answer.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.True(answer.Headers.Contains("Access-Control-Allow-Headers"));
            Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
        }

        [Fact]
        public async Task ClosedClientStopsItsActorAndOthersAreStillServed()
        {
            var closing = await Connect();
            var staying = await Connect();
            // Actors of sockets closed by earlier tests stop on this event too.
            SmevActorSystem.Current.EventStream.Publish(new InfoMessage { title = "before-close" });
            // Reading this message on both sockets leaves neither with pending messages before the
            // actor count.
            await Receive(closing);
            await Receive(staying);
            // The count covers every actor under /user, not only socket actors, so only the
            // difference is checked.
            var before = await UserActors();

            await Close(closing);
            SmevActorSystem.Current.EventStream.Publish(new InfoMessage { title = "after-close" });

            Assert.Equal("after-close", (string)JObject.Parse(await Receive(staying))["title"]);
            // An actor stops asynchronously after its socket closes, so the count is polled until
            // it changes.
            var after = before;
            for (int i = 0; i < 50 && after == before; i++, await Task.Delay(100))
                after = await UserActors();
            Assert.Equal(before - 1, after);
            await Close(staying);
        }

        /// <summary>
        /// How many actors answer under /user.
        /// </summary>
        private static async Task<int> UserActors()
        {
            // The Inbox collects ActorIdentity replies, and each reply within 300 ms counts as one
            // actor.
            var inbox = Inbox.Create(SmevActorSystem.Current);
            SmevActorSystem.Current.ActorSelection("/user/*").Tell(new Identify(null), inbox.Receiver);
            var count = 0;
            try
            {
                while (true)
                {
                    // The first 300 ms without a reply throws TimeoutException, which ends the
                    // loop with the count so far.
                    await inbox.ReceiveAsync(TimeSpan.FromMilliseconds(300));
                    count++;
                }
            }
            catch (TimeoutException)
            {
                return count;
            }
        }
    }
}

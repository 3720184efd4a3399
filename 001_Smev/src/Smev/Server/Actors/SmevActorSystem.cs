/*
 * Holds a single process-wide Akka actor system in a static property. Start creates it, spawns one
 * message actor and subscribes that actor to event-stream messages; Stop shuts it down and clears
 * the property so Start can run again.
 */
using Akka.Actor;
using Microsoft.Extensions.Logging;
using Smev.Server.Models;
using System.Threading;

namespace Smev.Server.Actors
{
    public class SmevActorSystem
    {
        private readonly SmevConfig _config;

        public static ActorSystem Current { get; private set; }

        public static ILogger Logger { get; set; }

        public SmevActorSystem()
        {
        }

        public SmevActorSystem(SmevConfig config)
        {
            _config = config;
        }

        public void Start()
        {
            // Only one system may exist at a time; a second Start without a Stop throws.
            if (Current == null)
            {
                SmevActorSystem.Current = ActorSystem.Create(nameof(SmevActorSystem));

                var smevMessageActor = Current.ActorOf(Props.Create(() => new SmevMessagesActor(_config.ConnectionString, _config.Host)), "smev_messages");
                // Info and state messages published on the event stream reach the actor without
                // callers needing its reference.
                Current.EventStream.Subscribe(smevMessageActor, typeof(InfoMessage));
                Current.EventStream.Subscribe(smevMessageActor, typeof(StateMessage));
            }
            else
            {
                throw new System.Exception("Система уже запущена!");
            }
        }

        public void Stop(CancellationToken cancellationToken)
        {
            if (Current != null)
            {
                // Blocks until coordinated shutdown finishes or the token cancels the wait.
                CoordinatedShutdown.Get(Current).Run(CoordinatedShutdown.ClrExitReason.Instance).Wait(cancellationToken);
                Current.Terminate();
                // Clearing the static property lets a later Start create a fresh system.
                SmevActorSystem.Current = null;
            }
        }
    }
}

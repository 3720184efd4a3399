/*
 * Registers the web API's services, builds its request pipeline and picks the URL the host listens
 * on. ConfigureWebApiHostServices wires controllers, SmevConfig options, the archiver, mail sender
 * and settings store, and an Akka dependency resolver for the running actor system.
 * ConfigureWebApiApp adds error handling, WebSockets, routing, a "/ws" handler and endpoints, in
 * that order. Each "/ws" connection gets a WebSocketActor subscribed to UI and EventArgs events,
 * and the request stays open while incoming frames are echoed until the client closes.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.AspNetCore.WebSockets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Smev.Server;
using Smev.Server.Actors;
using Smev.Server.Interfaces;
using Smev.Server.Lifecycle;
using Smev.Server.Messaging;
using Archiving;
using Mailing;
using Settings;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Smev.WebApi;

public static class WebApiHostExtensions
{
    public static IServiceCollection ConfigureWebApiHostServices(this IServiceCollection services,
        IConfiguration configuration)
    {
        services.ConfigureWebApiCors();
        services.TryAddSingleton<IActionContextAccessor, ActionContextAccessor>();
        services
            .AddControllers(o => o.EnableEndpointRouting = true)
            .AddNewtonsoftJson()
            .AddApplicationPart(Assembly.GetAssembly(typeof(WebApiHostExtensions)));

        services.Configure<SmevConfig>(configuration.GetSection("Configuration:SmevConfig"));

        services.AddTransient<IStartable, DirectoryArchiver>();
        services.AddTransient<IMessageSink, SmtpMailSender>();
        services.AddTransient<IConfigurationStore, SettingsService>();

        // The factory runs on first resolve, so SmevActorSystem.Current must already be set by
        // then, and that one resolver is reused afterwards.
        services.AddSingleton(_ => DependencyResolver.For(SmevActorSystem.Current));

        return services;
    }

    public static IApplicationBuilder ConfigureWebApiApp(this IApplicationBuilder app)
    {
        var webSocketOptions = new WebSocketOptions
        {
            KeepAliveInterval = TimeSpan.FromSeconds(120)
        };
        webSocketOptions.AllowedOrigins.Add("*");


        // Added first so that it wraps every later middleware, including the "/ws" handler.
        app.UseMiddleware<ExceptionMiddleware>();

        // Must come before the "/ws" handler, or context.WebSockets could not accept the upgrade.
        app.UseWebSockets(webSocketOptions);

        app.UsePathBase("/");

        app.UseWebApiRouting();

        // Runs between routing and endpoints, so "/ws" is answered here and never reaches a
        // controller; every other path goes on through next.
        app.Use(async (context, next) =>
        {
            if (context.Request.Path == "/ws")
            {
                if (context.WebSockets.IsWebSocketRequest)
                {
                    var webSocket = await context.WebSockets.AcceptWebSocketAsync();

                    // Without an actor system the socket is still accepted and echoed but receives
                    // no events.
                    if (SmevActorSystem.Current != null)
                    {
                        var webSocketActor = SmevActorSystem.Current.ActorOf(
                            Props.Create(() => new WebSocketActor(webSocket)));
                        var eventStream = SmevActorSystem.Current.EventStream;

                        eventStream.Subscribe(webSocketActor, typeof(IUIEvent));
                        eventStream.Subscribe(webSocketActor, typeof(EventArgs));
                    }
                    
                    
                    // Awaiting keeps the request, and so the socket, alive until the client closes
                    // it.
                    await Echo(context, webSocket);
                }
                else
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                }
            }
            else
            {
                await next();
            }
        });

        app.UseWebApiEndpoints();

        app.UseSwaggerExtension();

        return app;
    }


    public static IWebHostBuilder ConfigureUrlListen(this IWebHostBuilder builder, string host)
    {
        var hostUrl = Regex.Match(host, @"http(s)?:\/\/\w+(\.\w+)*(:)?([0-9]+)?").Value;

        // An empty or non-matching value falls back to the fixed local HTTPS address.
        var validHostUrl = string.IsNullOrEmpty(hostUrl)
            ? "https://localhost:14444"
            : hostUrl;


        builder.UseUrls(validHostUrl);

        return builder;
    }

    private static async Task Echo(HttpContext context, WebSocket webSocket)
    {
        try
        {
            // A message longer than 4 KB arrives as several frames, each echoed with its own
            // EndOfMessage flag.
            var buffer = new byte[1024 * 4];

            var result = await webSocket.ReceiveAsync(
                new ArraySegment<byte>(buffer), CancellationToken.None);

            while (!result.CloseStatus.HasValue)
            {
                await webSocket.SendAsync(
                    new ArraySegment<byte>(buffer, 0, result.Count),
                    result.MessageType,
                    result.EndOfMessage,
                    CancellationToken.None);

                result = await webSocket.ReceiveAsync(
                    new ArraySegment<byte>(buffer), CancellationToken.None);
            }

            // Completes the close handshake with the client's own status and description.
            await webSocket.CloseAsync(
                result.CloseStatus.Value,
                result.CloseStatusDescription,
                CancellationToken.None);
        }
        catch
        {
        }
    }
}

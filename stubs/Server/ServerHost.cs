// Stand-in for the school's chat socket server and HTTP API: starts both on 127.0.0.1 (in this
// process, for tests, or from Program for a manual run) and hands back a handle that stops them.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Bellanex.StubServer
{
    public static class ServerHost
    {
        /// <summary>Starts the HTTP API and the chat socket; port 0 takes a free port. The app's update description is served from the file named, if any.</summary>
        public static async Task<ServerHandle> StartAsync(int httpPort, int chatPort, string updateDescription = null)
        {
            var store = new Store();
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ApplicationName = typeof(ServerHost).Assembly.GetName().Name });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, httpPort));
            var app = builder.Build();
            var chat = new ChatSocket(store, chatPort);
            var handle = new ServerHandle(app, chat, store);
            var http = new Http(app, store);
            // The app's connectivity check asks for the server's root.
            app.MapMethods("/", new[] { "GET", "HEAD" }, () => Microsoft.AspNetCore.Http.Results.Ok());
            // The app's update check reads the description (UpdateManifest's JSON) here; without a file, 404.
            if (updateDescription != null)
                app.MapGet("/AppDownload/Android.json", () => Microsoft.AspNetCore.Http.Results.File(System.IO.Path.GetFullPath(updateDescription), "application/json"));
            AccountRoutes.Map(app, http, store, handle);
            MessageRoutes.Map(http, store);
            GroupRoutes.Map(http, store, handle);
            SchoolRoutes.Map(http, store, handle);
            AnnouncementRoutes.Map(http, store);
            FileRoutes.Map(app, http, store, handle);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            handle.HttpPort = new Uri(address).Port;
            chat.Start();
            return handle;
        }
    }

    public class ServerHandle : IAsyncDisposable
    {
        readonly WebApplication _app;
        readonly ChatSocket _chat;
        readonly Store _store;

        internal ServerHandle(WebApplication app, ChatSocket chat, Store store)
        {
            _app = app;
            _chat = chat;
            _store = store;
        }

        public int HttpPort { get; internal set; }
        public int ChatPort => _chat.Port;
        public string HttpBase => $"http://127.0.0.1:{HttpPort}";
        public string MediaUri(string path) => HttpBase + "/api/media/" + path;

        /// <summary>The last SMS code "sent" to the number, or null (the test's own read-back).</summary>
        public string LastSmsCode(string mobile)
        {
            lock (_store.Sync)
                return _store.SentSms.TryGetValue(mobile, out var list) && list.Count > 0 ? list[list.Count - 1] : null;
        }

        /// <summary>The code the captcha image of the guid shows (the test's own read-back).</summary>
        public string CaptchaCode(string guid)
        {
            lock (_store.Sync)
                return _store.Captchas.TryGetValue(guid, out var code) ? code : null;
        }

        /// <summary>Whether the user has marked the message read (the test's own read-back).</summary>
        public bool HasRead(long uid, long messageId)
        {
            lock (_store.Sync)
                return _store.Users.TryGetValue(uid, out var user) && user.ReadMessages.Contains(messageId);
        }

        /// <summary>Completes when the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

        public async Task StopAsync()
        {
            _chat.Stop();
            await _app.StopAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await StopAsync();
            await _app.DisposeAsync();
        }
    }
}

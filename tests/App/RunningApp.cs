namespace Bellanex.Tests.App
{
    using System;
    using System.IO;
    using Android.App;
    using Bellanex.AppStart;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient.Implementations;
    using Bellanex.Tests.Server;
    using Xunit;

    /// <summary>
    /// The app run by the example's host (AppHost) in this process against the server replacement
    /// on free loopback ports: its own data folder, its Resources as built, and its Assets with
    /// connection.data pointing at the server (serving the update description file given, if any).
    /// </summary>
    sealed class RunningApp : IDisposable
    {
        public readonly LiveServer Live;
        public readonly AppHost Host;
        /// <summary>What the host prints: each screen, dialog and popup menu as it shows.</summary>
        public readonly StringWriter Printed = new StringWriter();
        readonly string _root = Path.Combine(Path.GetTempPath(), "bellanex-app-" + Guid.NewGuid().ToString("N"));

        public RunningApp(string updateDescription = null)
        {
            Live = new LiveServer(updateDescription);
            var assets = Path.Combine(_root, "Assets");
            Directory.CreateDirectory(assets);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets")))
                File.Copy(file, Path.Combine(assets, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(assets, "connection.data"),
                "{\"ServerAddressList\":[\"127.0.0.1\"],\"Port\":" + Live.Server.ChatPort + ",\"APIPort\":" + Live.Server.HttpPort + ",\"APIUseTls\":false}");
            // A client's construction points WebApis at the server, for the test's own registrations.
            Live.NewClient();
            // As in a new process: the app's client is made anew by Splash.
            GlobalConfig.Instance.VMClient = null;
            Host = new AppHost(typeof(Bellanex.Client.AndroidClient.Main).Assembly, Path.Combine(_root, "data"), assets,
                Path.Combine(AppContext.BaseDirectory, "Resources"), TextWriter.Synchronized(Printed));
        }

        /// <summary>Logs in on the app's data folder through the app's own platform info and stores the login.</summary>
        public void StoreLogin(string name, string password)
        {
            using var vm = new ViewModelClient(new AndroidConfig(new Android.Content.Context()));
            vm.Connect(name, password);
            vm.SaveLogin(name, password);
        }

        public T WaitForScreen<T>() where T : Activity
        {
            Assert.True(Host.RunUntil(() => Host.Current is T, TimeSpan.FromSeconds(20)),
                $"{typeof(T).Name} not shown; shown: {string.Join(", ", Host.Shown)}");
            return (T)Host.Current;
        }

        public void Dispose()
        {
            Host.Dispose();
            // The app's client is told not to reconnect and left undisposed, as LiveServer's are:
            // Dispose would close its database under the work the running app started.
            if (GlobalConfig.Instance.VMClient != null) GlobalConfig.Instance.VMClient.MaxConnectionFailCount = 0;
            GlobalConfig.Instance.VMClient = null;
            // As at the app process's end: the log target the app set up (posting to its server) goes.
            NLog.LogManager.Configuration = null;
            Live.Dispose();
            try { Directory.Delete(_root, true); } catch { }
        }
    }
}

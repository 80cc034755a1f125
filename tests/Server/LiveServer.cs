using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellanex.ChatClient;
using Bellanex.StubServer;
using Xunit;

namespace Bellanex.Tests.Server
{
    /// <summary>
    /// The server replacement started in this process on free loopback ports, and the app's
    /// clients (ViewModelClient) joined to it as the app joins them: each with its own data folder
    /// and connection.data pointing at the server.
    /// </summary>
    sealed class LiveServer : IDisposable
    {
        static int _mobiles;
        public readonly ServerHandle Server;
        readonly List<ViewModelClient> _clients = new List<ViewModelClient>();
        readonly List<string> _roots = new List<string>();

        public LiveServer(string updateDescription = null)
        {
            Server = ServerHost.StartAsync(0, 0, updateDescription).GetAwaiter().GetResult();
        }

        sealed class Platform : IPlatformInfo
        {
            public string Root;
            public string Config;
            public string Device = Guid.NewGuid().ToString("N");
            public ClientDeviceInfo GetClientDeviceInfo() => new ClientDeviceInfo { DeviceID = Device, Platform = "Test", Model = "Test", Version = "1", VersionNumber = "1.0", Idiom = "Phone" };
            public string GetRootFolder() => Root;
            public string GetClientConfig() => Config;
        }

        /// <summary>A client that has not logged in (its construction points WebApis at the server).</summary>
        public ViewModelClient NewClient()
        {
            var root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bellanex-srv-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(root);
            _roots.Add(root);
            var config = "{\"ServerAddressList\":[\"127.0.0.1\"],\"Port\":" + Server.ChatPort + ",\"APIPort\":" + Server.HttpPort + ",\"APIUseTls\":false}";
            var vm = new ViewModelClient(new Platform { Root = root, Config = config });
            _clients.Add(vm);
            return vm;
        }

        public static string NewMobile() => "139" + Interlocked.Increment(ref _mobiles).ToString("D8");

        /// <summary>Registers through the captcha and the SMS code, as the register screen does.</summary>
        public void Register(string name, string password, string mobile)
        {
            WebApis.GetCaptcha();
            WebApis.AccountSendRegisterSms(Server.CaptchaCode(WebApis._guid.ToString("N")), mobile);
            WebApis.AccountRegister(name, Server.LastSmsCode(mobile), mobile, password);
        }

        /// <summary>A newly registered user, logged in on a new client.</summary>
        public ViewModelClient User(string name)
        {
            var vm = NewClient();
            Register(name, "pw-" + name, NewMobile());
            vm.Connect(name, "pw-" + name);
            vm.SaveLogin(name, "pw-" + name);
            return vm;
        }

        /// <summary>a asks b to be friends (as the user-info screen does) and b agrees.</summary>
        public void MakeFriends(ViewModelClient a, string bName, ViewModelClient b)
        {
            // A client started from a stored login knows its uid before its session is open.
            WaitFor(() => a.SessionKey != null && b.SessionKey != null);
            WebApis.RequestAddContact(bName, "hello", a.Uid, a.SessionKey);
            WaitFor(() => b.GetPendingFriendRequestsList().Any(r => r.Uid == a.Uid));
            var request = b.GetPendingFriendRequestsList().First(r => r.Uid == a.Uid);
            WebApis.AgreeAddContact(a.Uid, request.InstanceReceiveTime, b.Uid, b.SessionKey);
            WaitFor(() => a.IsUserInContactsList(b.Uid) && b.IsUserInContactsList(a.Uid));
        }

        public static void WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < until, "condition not met in time");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Stops the server; the clients lose their connection and are told not to reconnect.
        /// They are not disposed: ViewModelClient.Dispose closes the database under a receive loop
        /// that may still be handling a message, which can crash the process.
        /// </summary>
        public void Dispose()
        {
            foreach (var vm in _clients) vm.MaxConnectionFailCount = 0;
            Server.DisposeAsync().AsTask().Wait();
            foreach (var root in _roots)
                try { System.IO.Directory.Delete(root, true); } catch { }
        }
    }
}

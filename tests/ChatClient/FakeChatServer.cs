/*
 * Provides a loopback socket peer and a host-platform object for the chat client tests.
 * FakeChatServer listens on a free port and answers each Login frame itself, either accepting with
 * a fixed identity or refusing. It queues every other frame for the test to pull with Next, and
 * SendAsync pushes frames to the connection that last logged in. TestPlatform gives the client a
 * temporary root folder and a settings string pointing at that chat port, plus an API port where
 * nothing listens.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.Chat.Common;
using Bellanex.Chat.Common.Protocol;
using Bellanex.ChatClient;
using Newtonsoft.Json.Linq;

namespace Bellanex.Tests.ChatClient
{
    /// <summary>
    /// A loopback chat socket peer for the client tests: it answers Login, hands every other frame
    /// to the test, and sends what the test asks it to.
    /// </summary>
    sealed class FakeChatServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly long _uid;
        readonly bool _refuseLogin;
        NetworkStream _stream;
        /// <summary>
        /// Holds every non-Login frame from any connection in arrival order. Next removes frames
        /// from it.
        /// </summary>
        public readonly BlockingCollection<(string Cmd, JToken Body)> Received = new BlockingCollection<(string Cmd, JToken Body)>();
        /// <summary>
        /// Awaited right after a successful LoginResult is written, so anything it sends follows
        /// the login reply.
        /// </summary>
        public Func<Task> AfterLogin;

        public FakeChatServer(long uid, bool refuseLogin = false)
        {
            _uid = uid;
            _refuseLogin = refuseLogin;
            _listener.Start();
            // Accepting runs in the background, so the constructor returns as soon as the listener
            // is bound.
            Task.Run(AcceptLoop);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Serves each connection on its own task. When Dispose stops the listener, the pending
        /// accept throws and the loop ends quietly.
        /// </summary>
        async Task AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = await _listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client.GetStream()));
                }
            }
            catch (Exception) { }
        }

        async Task Serve(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    var (cmd, body) = await ProtocolFrame.ReadAsync(stream);
                    // A null command ends this connection's loop.
                    if (cmd == null)
                        return;
                    if (cmd == ProtocolFrame.Login)
                    {
                        if (_refuseLogin)
                        {
                            await ProtocolFrame.WriteAsync(stream, ProtocolFrame.Error, new ErrorProtocolMessage { ErrCode = (int)ErrorCodes.InvalidUserNameOrPwd, ErrorMessageInSimpleChinese = ErrorResult.MessageMap[ErrorCodes.InvalidUserNameOrPwd] });
                            // A refused login keeps the connection open, so the client may try
                            // again on it.
                            continue;
                        }
                        // SendAsync writes to this stream, so it needs an accepted login first.
                        _stream = stream;
                        await ProtocolFrame.WriteAsync(stream, ProtocolFrame.LoginResult, new LoginResponse { Uid = _uid, SessionKey = new byte[] { 1, 2, 3 }, DeviceID = 1 });
                        if (AfterLogin != null)
                            await AfterLogin();
                        continue;
                    }
                    Received.Add((cmd, body));
                }
            }
            catch (Exception) { }
        }

        public Task SendAsync(string cmd, object body) => ProtocolFrame.WriteAsync(_stream, cmd, body);

        public (string Cmd, JToken Body) Next(string cmd, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            // Each wait is bounded by the time left, clamped at zero so a late pass polls without
            // waiting. Frames of other commands taken along the way are dropped. With the default
            // 15000 ms and nothing matching, the result is (null, null) after about 15 s.
            while (Received.TryTake(out var frame, Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)))
            {
                if (frame.Cmd == cmd)
                    return frame;
            }
            return (null, null);
        }

        public void Dispose()
        {
            _listener.Stop();
            _stream?.Dispose();
        }
    }

    /// <summary>The host program's side: a temporary root folder and the connection settings text.</summary>
    sealed class TestPlatform : IPlatformInfo, IDisposable
    {
        readonly string _root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bellanex-vm-" + Guid.NewGuid().ToString("N"));
        readonly string _config;

        public TestPlatform(int chatPort)
        {
            System.IO.Directory.CreateDirectory(_root);
            // An API port with nothing listening: web calls fail at once on loopback.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int apiPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The chat port comes from the caller, and TLS is off for the API.
            _config = "{\"ServerAddressList\":[\"127.0.0.1\"],\"Port\":" + chatPort + ",\"APIPort\":" + apiPort + ",\"APIUseTls\":false}";
        }

        public ClientDeviceInfo GetClientDeviceInfo() => new ClientDeviceInfo { DeviceID = "test-device", Platform = "Test", Model = "Test", Version = "1", VersionNumber = "1.0", Idiom = "Phone" };
        public string GetRootFolder() => _root;
        public string GetClientConfig() => _config;

        public void Dispose()
        {
            // Deletion failures are swallowed, so Dispose does not throw.
            try { System.IO.Directory.Delete(_root, true); } catch { }
        }
    }
}

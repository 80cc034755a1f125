// Stand-in for the school's chat socket server: a TCP listener speaking ProtocolFrame
// (Bellanex.Chat.Common.Protocol): login against the registered users, push of each user's new
// messages to every connected device, Sync ranges, posting with the echo to the sender,
// heartbeat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Bellanex.Chat.Common;
using Bellanex.Chat.Common.Protocol;

namespace Bellanex.StubServer
{
    /// <summary>The message type numbers of the wire (ProtocolConstants) and the batch form.</summary>
    public static class Wire
    {
        public const byte Text = ProtocolConstants.REQUEST_BODY_TYPE_TEXT;
        public const byte SystemNotification = ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION;
        public const byte UserToUserSystemNotification = (byte)MessageContentType.UserToUserSystemNotification;

        public static MessageForClient ToClient(Msg m) => new MessageForClient
        {
            InstanceReceiveTime = m.InstanceReceiveTime,
            TimeStamp = m.TimeStamp,
            SenderID = m.SenderID,
            SenderType = m.SenderType,
            ReceiverID = m.ReceiverID,
            ReceiverType = m.ReceiverType,
            Type = m.Type,
            CompositedContent = m.CompositedContent,
            Content = m.Content
        };

        public static SyncResponseMessage Sync(IEnumerable<Msg> messages, long lower, long upper) => new SyncResponseMessage
        {
            Messages = messages.Select(ToClient).ToList(),
            LowerBound = lower,
            UpperBound = upper
        };
    }

    public class ChatSocket
    {
        const int MaxBatch = 200;
        readonly Store _store;
        readonly TcpListener _listener;
        readonly CancellationTokenSource _stop = new CancellationTokenSource();
        readonly List<Connection> _connections = new List<Connection>();
        readonly Dictionary<(long, string), long> _deviceIds = new Dictionary<(long, string), long>();

        class Connection
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public long Uid;
            public long DeviceId;
            public readonly Channel<(string Cmd, object Body)> Outbox = Channel.CreateUnbounded<(string, object)>();
        }

        public ChatSocket(Store store, int port)
        {
            _store = store;
            _listener = new TcpListener(IPAddress.Loopback, port);
            store.Push = OnPush;
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            _ = AcceptLoop();
        }

        public void Stop()
        {
            _stop.Cancel();
            _listener.Stop();
            lock (_connections)
                foreach (var c in _connections) c.Client.Close();
        }

        async Task AcceptLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
                catch { return; }
                var c = new Connection { Client = client, Stream = client.GetStream() };
                lock (_connections) _connections.Add(c);
                _ = WriteLoop(c);
                _ = ReadLoop(c);
            }
        }

        async Task WriteLoop(Connection c)
        {
            try
            {
                await foreach (var (cmd, body) in c.Outbox.Reader.ReadAllAsync(_stop.Token))
                    await ProtocolFrame.WriteAsync(c.Stream, cmd, body);
            }
            catch { Close(c); }
        }

        async Task ReadLoop(Connection c)
        {
            try
            {
                while (true)
                {
                    var (cmd, body) = await ProtocolFrame.ReadAsync(c.Stream);
                    if (cmd == null) break;
                    Handle(c, cmd, body);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"[chat] connection of {c.Uid} closed: {e.Message}");
            }
            Close(c);
        }

        void Close(Connection c)
        {
            lock (_connections) _connections.Remove(c);
            c.Outbox.Writer.TryComplete();
            c.Client.Close();
        }

        void Send(Connection c, string cmd, object body) => c.Outbox.Writer.TryWrite((cmd, body));

        void Error(Connection c, ErrorCodes code) => Send(c, ProtocolFrame.Error, new ErrorProtocolMessage { ErrCode = (int)code, ErrorMessageInSimpleChinese = ErrorResult.MessageMap[code] });

        void Handle(Connection c, string cmd, Newtonsoft.Json.Linq.JToken body)
        {
            if (cmd == ProtocolFrame.Login)
            {
                Login(c, body.ToObject<LoginRequest>());
                return;
            }
            if (c.Uid == 0)
            {
                Error(c, ErrorCodes.InvalidSession);
                return;
            }
            switch (cmd)
            {
                case ProtocolFrame.Sync:
                    var req = body.ToObject<SyncRequest>();
                    lock (_store.Sync)
                    {
                        var max = req.MaxCount > 0 ? Math.Min(req.MaxCount, MaxBatch) : MaxBatch;
                        Send(c, ProtocolFrame.SyncResult, Wire.Sync(_store.InboxRange(c.Uid, req.LowerBound, req.UpperBound, max), req.LowerBound, req.UpperBound));
                    }
                    break;
                case ProtocolFrame.Post:
                    var m = body.ToObject<SendMessage>();
                    if (m.Type == Wire.UserToUserSystemNotification && m.ReceiverType == 0 && m.ReceiverID == c.Uid)
                    {
                        // A control notice the client addresses to itself (badge reset): the user's other devices only.
                        var relay = new Msg { SenderID = c.Uid, ReceiverID = c.Uid, Type = m.Type, Content = m.Content };
                        lock (_store.Sync) relay.InstanceReceiveTime = relay.TimeStamp = _store.NextReceiveTime();
                        var batch = Wire.Sync(new[] { relay }, relay.InstanceReceiveTime - 1, relay.InstanceReceiveTime);
                        List<Connection> others;
                        lock (_connections) others = _connections.Where(x => x.Uid == c.Uid && x != c).ToList();
                        foreach (var o in others) Send(o, ProtocolFrame.Push, batch);
                        break;
                    }
                    lock (_store.Sync)
                        _store.Post(c.Uid, m.ClientTrackID, m.ReceiverID, m.ReceiverType, m.RouteBy, m.Type, m.CompositedContent, m.Content);
                    break;
                case ProtocolFrame.Heartbeat:
                    Send(c, ProtocolFrame.HeartbeatAck, body.ToObject<HeartbeatMessage>());
                    break;
                default:
                    Error(c, ErrorCodes.InvalidProtocolFormat);
                    break;
            }
        }

        void Login(Connection c, LoginRequest req)
        {
            lock (_store.Sync)
            {
                var user = _store.CheckLogin(req?.UserName, req?.Password);
                if (user == null)
                {
                    Error(c, ErrorCodes.InvalidUserNameOrPwd);
                    return;
                }
                var device = (user.Uid, req.DeviceID ?? "");
                if (!_deviceIds.TryGetValue(device, out var deviceId)) _deviceIds[device] = deviceId = _store.NewId();
                c.Uid = user.Uid;
                c.DeviceId = deviceId;
                Send(c, ProtocolFrame.LoginResult, new LoginResponse { Uid = user.Uid, SessionKey = _store.NewSession(user.Uid), DeviceID = deviceId });
                // What arrived since the client's last message; the rest of a long gap is asked with Sync.
                var upper = user.Inbox.Count > 0 ? user.Inbox[user.Inbox.Count - 1].InstanceReceiveTime : Math.Max(req.LastTimestamp, 0);
                var pending = _store.InboxRange(user.Uid, req.LastTimestamp, upper, MaxBatch);
                Send(c, ProtocolFrame.Push, Wire.Sync(pending, req.LastTimestamp, upper));
            }
        }

        /// <summary>Hands a new message of the user to each of the user's logged-in connections.</summary>
        void OnPush(long uid, Msg m)
        {
            var inbox = _store.Users[uid].Inbox;
            var index = inbox.LastIndexOf(m);
            // The batch starts after the user's message before this one.
            long lower = index > 0 ? inbox[index - 1].InstanceReceiveTime : 0;
            var batch = Wire.Sync(new[] { m }, lower, m.InstanceReceiveTime);
            List<Connection> targets;
            lock (_connections) targets = _connections.Where(x => x.Uid == uid).ToList();
            foreach (var t in targets) Send(t, ProtocolFrame.Push, batch);
        }
    }
}

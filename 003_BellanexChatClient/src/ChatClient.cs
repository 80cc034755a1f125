/*
 * Connects a chat client to its server over TCP, logs in synchronously, then runs a background
 * receive loop that turns incoming frames into events raised through OnNewEvent. Connect opens a
 * socket through OpenSocket and TryConnect, writes a login frame and reads exactly one reply. Only
 * after that does it publish the socket and stream under _sync and start ReceiveLoop. Later writes
 * go through Write, serialised by _writeLock, and heartbeats pair with the receive loop through
 * the shared _heartbeatAck completion source. Teardown happens either in CloseConnection, at the
 * owner's request, or in ConnectionLost, which acts only while the stream it was given is still
 * the current one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.Chat.Common;
using Bellanex.Chat.Common.Protocol;
using Newtonsoft.Json.Linq;
using NLog;

namespace Bellanex.ChatClient
{
    /// <summary>
    /// The client of the chat socket server. It connects over TCP to the server ServerConnetion
    /// ranks from the config, logs in, and then reads the frames the server sends (see
    /// ProtocolFrame for the commands), raising OnNewEvent for each.
    /// </summary>
    public class ChatClient : IDisposable
    {
        /// <summary>
        /// Handlers get the client, the event kind and an argument whose type depends on the kind:
        /// LoginResponse for Loggedin, ClientStatus for ClientStatusChanged, SyncResponseMessage
        /// for NewMessage, ErrorProtocolMessage for Error, true for ShouldCleanIPCache and null for
        /// WillDisconnected.
        /// </summary>
        public delegate void ClientEventHandler(ChatClient client, ClientEventType eventType, object arg);

        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Passed to ServerConnetion.SocketConnect for each candidate address in turn, so a list of
        /// several unreachable addresses is tried one after another.
        /// </summary>
        const int ConnectTimeoutSeconds = 10;
        const int LoginTimeoutMilliseconds = 15000;
        /// <summary>
        /// Wait per heartbeat try in CheckConnetion; with tries = 3 and no answers, the client
        /// waits three times 5 s before closing the connection.
        /// </summary>
        const int HeartbeatTimeoutMilliseconds = 5000;

        public event ClientEventHandler OnNewEvent;

        public long Uid { get; private set; }
        public byte[] SessionKey { get; private set; }
        public long DeviceID { get; private set; }
        public IPAddress ConnectedServer { get; private set; }
        public ClientConfig cfg { get; private set; }
        public ClientStatus Status { get; private set; } = ClientStatus.NotConnected;

        /// <summary>
        /// May be null; the login request then carries null device fields through the ?. accesses.
        /// </summary>
        readonly ClientDeviceInfo _deviceInfo;
        /// <summary>
        /// Heartbeats, posts and sync requests can come from different threads; one writer at a
        /// time keeps their frames from interleaving on the stream.
        /// </summary>
        readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards _socket and _stream as a pair, so readers see both set or both cleared.
        /// </summary>
        readonly object _sync = new object();
        Socket _socket;
        NetworkStream _stream;
        Task _receiveLoop;
        /// <summary>
        /// Managed thread id of the thread currently inside Raise, or the value saved from an outer
        /// Raise; Dispose compares it with its own thread.
        /// </summary>
        volatile int _raisingThread;
        /// <summary>
        /// Pending heartbeat waiter; it is always taken with Interlocked.Exchange, so only one of
        /// the receive loop, a newer heartbeat, CloseConnection or ConnectionLost completes it.
        /// </summary>
        TaskCompletionSource<bool> _heartbeatAck;

        public ChatClient(ClientDeviceInfo deviceInfo)
        {
            _deviceInfo = deviceInfo;
        }

        /// <summary>
        /// Connects and logs in; returns once logged in (Loggedin raised). A refused login throws
        /// ChatClientException with ChatClientError.LoginVerifyFailed as HResult.
        /// </summary>
        public void Connect(ClientConfig config, string user, string pwd, byte[] flags, long lastTimestamp)
        {
            // Clears any earlier connection first; that connection's receive loop later finds
            // _stream changed and returns from ConnectionLost without raising WillDisconnected.
            CloseConnection();
            cfg = config;
            SetStatus(ClientStatus.Connecting);
            try
            {
                var socket = OpenSocket(config, out var address);
                // The stream owns the socket, so disposing the stream also closes the socket.
                var stream = new NetworkStream(socket, true);
                // The stream is not yet published, so no other writer or reader can touch it, and
                // the single login reply is read right here.
                ProtocolFrame.WriteAsync(stream, ProtocolFrame.Login, new LoginRequest
                {
                    UserName = user,
                    Password = pwd,
                    Flags = flags,
                    LastTimestamp = lastTimestamp,
                    DeviceID = _deviceInfo?.DeviceID,
                    Platform = _deviceInfo?.Platform,
                    Model = _deviceInfo?.Model,
                    Version = _deviceInfo?.Version
                }).GetAwaiter().GetResult();

                var read = ProtocolFrame.ReadAsync(stream);
                // Wait and Result wrap a failed read in AggregateException, which the handler
                // below unwraps.
                if (!read.Wait(LoginTimeoutMilliseconds))
                {
                    stream.Dispose();
                    throw new ChatClientException("登录超时，请检查网络连接后重试");
                }
                var (cmd, body) = read.Result;
                if (cmd == ProtocolFrame.Error)
                {
                    stream.Dispose();
                    var error = body.ToObject<ErrorProtocolMessage>();
                    // Credential and session codes carry LoginVerifyFailed as HResult, letting
                    // callers tell a refused login from other failures.
                    switch ((ErrorCodes)error.ErrCode)
                    {
                        case ErrorCodes.InvalidUserNameOrPwd:
                        case ErrorCodes.InvalidUserName:
                        case ErrorCodes.InvalidFastLogin:
                        case ErrorCodes.InvalidSession:
                            throw new ChatClientException((int)ChatClientError.LoginVerifyFailed, error.ErrorMessageInSimpleChinese);
                        default:
                            throw new ChatClientException(error.ErrorMessageInSimpleChinese ?? "登录失败");
                    }
                }
                if (cmd != ProtocolFrame.LoginResult)
                {
                    stream.Dispose();
                    throw new ChatClientException("服务器应答无效，请升级客户端到最新版本");
                }
                var login = body.ToObject<LoginResponse>();
                // Fields are set only after a valid LoginResult, so IsSocketConnected stays false
                // and GetStream throws during the handshake.
                lock (_sync)
                {
                    _socket = socket;
                    _stream = stream;
                    Uid = login.Uid;
                    SessionKey = login.SessionKey;
                    DeviceID = login.DeviceID;
                    ConnectedServer = address;
                }
                SetStatus(ClientStatus.Connected);
                // Raised before the receive loop starts, so Loggedin handlers finish before any
                // NewMessage event.
                Raise(ClientEventType.Loggedin, login);
                _receiveLoop = Task.Run(() => ReceiveLoop(stream));
            }
            catch (ChatClientException)
            {
                SetStatus(ClientStatus.NotConnected);
                throw;
            }
            catch (AggregateException ex)
            {
                SetStatus(ClientStatus.NotConnected);
                throw new ChatClientException("与服务器的连接中断，请稍后重试", ex.InnerException);
            }
            catch (IOException ex)
            {
                SetStatus(ClientStatus.NotConnected);
                throw new ChatClientException("与服务器的连接中断，请稍后重试", ex);
            }
        }

        /// <summary>
        /// The servers to try: the cached ranking if there is one, else the addresses of the first
        /// server name ranked by latency. A cached ranking that reaches nothing is dropped
        /// (ShouldCleanIPCache) and the name is looked up afresh.
        /// </summary>
        Socket OpenSocket(ClientConfig config, out IPAddress address)
        {
            // A null list gives a null Count, which is not greater than 0, so it goes straight to
            // the lookup.
            if (config.PreferredServer?.Count > 0)
            {
                // Entries that do not parse as IP addresses are dropped.
                var preferred = config.PreferredServer.Select(x => IPAddress.TryParse(x, out var a) ? a : null).Where(x => x != null).ToList();
                var socket = TryConnect(preferred, config.Port, out address);
                if (socket != null)
                    return socket;
                // The cached ranking reached nothing; the owner is told to drop it and the code
                // falls through to a fresh ranking.
                Raise(ClientEventType.ShouldCleanIPCache, true);
            }
            var ranked = ServerConnetion.SortBaseOnLatency(config.GetHostName(), config.Port);
            if (ranked == null || ranked.Count == 0)
            {
                try
                {
                    ranked = ServerConnetion.DNSLookup(config.GetHostName(), 1).ToList();
                }
                catch (DNSLookupException)
                {
                    throw new ChatClientException("无法解析服务器地址，请检查网络连接");
                }
            }
            var result = TryConnect(ranked, config.Port, out address);
            if (result == null)
                throw new ChatClientException("无法连接到服务器，请检查网络连接后重试");
            return result;
        }

        /// <summary>
        /// Returns the first address in list order that yields a socket; an empty list gives null
        /// and a null address.
        /// </summary>
        static Socket TryConnect(List<IPAddress> addresses, int port, out IPAddress connected)
        {
            foreach (var a in addresses)
            {
                var socket = ServerConnetion.SocketConnect(a, port, ConnectTimeoutSeconds);
                if (socket != null)
                {
                    connected = a;
                    return socket;
                }
            }
            connected = null;
            return null;
        }

        async Task ReceiveLoop(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    var (cmd, body) = await ProtocolFrame.ReadAsync(stream).ConfigureAwait(false);
                    // A null command ends the loop and leads to ConnectionLost.
                    if (cmd == null)
                        break;
                    switch (cmd)
                    {
                        case ProtocolFrame.Push:
                        case ProtocolFrame.SyncResult:
                            // Each NewMessage event is bracketed by Receiving and Connected, so
                            // handlers see two ClientStatusChanged events around it.
                            SetStatus(ClientStatus.Receiving);
                            Raise(ClientEventType.NewMessage, body.ToObject<SyncResponseMessage>());
                            SetStatus(ClientStatus.Connected);
                            break;
                        case ProtocolFrame.HeartbeatAck:
                            // An ack that arrives with no pending waiter is ignored.
                            Interlocked.Exchange(ref _heartbeatAck, null)?.TrySetResult(true);
                            break;
                        case ProtocolFrame.Error:
                            Raise(ClientEventType.Error, body.ToObject<ErrorProtocolMessage>());
                            break;
                        default:
                            Logger.Warn("Unknown chat command " + cmd);
                            break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Chat connection closed on a bad frame.");
            }
            ConnectionLost(stream);
        }

        /// <summary>The connection ended without Disconnect: tell the owner, which reconnects.</summary>
        void ConnectionLost(NetworkStream stream)
        {
            lock (_sync)
            {
                // After Disconnect or a reconnect, _stream is null or a newer stream, so a stale
                // loop changes nothing and raises nothing.
                if (_stream != stream)
                    return;
                _stream = null;
                _socket = null;
            }
            // Raised before the stream is disposed and before Status becomes NotConnected.
            Raise(ClientEventType.WillDisconnected, null);
            stream.Dispose();
            // Any waiting CheckConnetion try sees false and counts as failed.
            Interlocked.Exchange(ref _heartbeatAck, null)?.TrySetResult(false);
            SetStatus(ClientStatus.NotConnected);
        }

        public bool IsSocketConnected()
        {
            lock (_sync)
                return _socket != null && _socket.Connected && _stream != null;
        }

        /// <summary>
        /// Sends heartbeats and waits for their answer, up to the given number of tries; a
        /// connection that answers none of them is closed as lost.
        /// </summary>
        public async Task CheckConnetion(int tries)
        {
            NetworkStream stream;
            lock (_sync)
                stream = _stream;
            if (stream == null)
                return;
            // Math.Max makes zero or negative tries still send one heartbeat.
            for (int i = 0; i < Math.Max(1, tries); i++)
            {
                var ack = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // A previous pending waiter, for example from an overlapping call, is completed
                // with false so it stops waiting.
                Interlocked.Exchange(ref _heartbeatAck, ack)?.TrySetResult(false);
                try
                {
                    await Write(stream, ProtocolFrame.Heartbeat, new HeartbeatMessage { ClientTime = DateTime.UtcNow.ToFileTime() }).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    break;
                }
                // A try succeeds only when the ack arrives within the timeout and carries true; a
                // waiter completed with false by a close or a newer heartbeat counts as a miss.
                if (await Task.WhenAny(ack.Task, Task.Delay(HeartbeatTimeoutMilliseconds)).ConfigureAwait(false) == ack.Task && ack.Task.Result)
                    return;
            }
            // Whichever of this call and the receive loop's ConnectionLost takes the lock first
            // clears the fields and raises WillDisconnected; the other returns.
            try { stream.Dispose(); } catch { }
            ConnectionLost(stream);
        }

        public void SendHeartBeat()
        {
            NetworkStream stream;
            lock (_sync)
                stream = _stream;
            if (stream == null)
                return;
            // Fire and forget: no waiter is registered, so its ack only completes a waiter some
            // CheckConnetion call already set, and a failed write is only logged.
            Write(stream, ProtocolFrame.Heartbeat, new HeartbeatMessage { ClientTime = DateTime.UtcNow.ToFileTime() }).ContinueWith(t => Logger.Error(t.Exception, "Heartbeat failed."), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>Asks for the messages received in (lower, upper]; they come as NewMessage.</summary>
        public void SyncStatus(long lower, long upper, int maxCount, int flags)
        {
            // Throws IOException when not connected; the write blocks the caller until the frame
            // is sent.
            var stream = GetStream();
            Write(stream, ProtocolFrame.Sync, new SyncRequest { LowerBound = lower, UpperBound = upper, MaxCount = maxCount, Flags = flags }).GetAwaiter().GetResult();
        }

        public void PostMessage(string content, long clientTrackId, long receiverId, byte receiverType, long routeBy, byte composited)
        {
            PostMessage(new SendMessage
            {
                ClientTrackID = clientTrackId,
                ReceiverID = receiverId,
                ReceiverType = receiverType,
                RouteBy = routeBy,
                CompositedContent = composited,
                Type = (byte)MessageContentType.TextMessage,
                Content = Encoding.UTF8.GetBytes(content ?? string.Empty)
            });
        }

        /// <summary>Sends a message; the server answers the sender with a MyMessageEcho notification.</summary>
        public void PostMessage(SendMessage message)
        {
            var stream = GetStream();
            SetStatus(ClientStatus.Sending);
            try
            {
                Write(stream, ProtocolFrame.Post, message).GetAwaiter().GetResult();
            }
            finally
            {
                // Connected is restored only while a connection remains; otherwise the status is
                // left to whatever ConnectionLost or Disconnect set.
                if (IsSocketConnected())
                    SetStatus(ClientStatus.Connected);
            }
        }

        public void Disconnect()
        {
            // The receive loop's later ConnectionLost finds _stream cleared and returns, so an
            // owner-initiated close raises no WillDisconnected.
            CloseConnection();
            SetStatus(ClientStatus.NotConnected);
        }

        public void Dispose()
        {
            CloseConnection();
            // Set directly rather than through SetStatus, so no ClientStatusChanged event is
            // raised during disposal.
            Status = ClientStatus.NotConnected;
            // Let the receive loop finish the event in hand, so that the owner may close what its
            // handlers use; a handler that disposes the client doesn't wait for itself.
            if (_raisingThread != Environment.CurrentManagedThreadId)
                _receiveLoop?.Wait(TimeSpan.FromSeconds(10));
        }

        void CloseConnection()
        {
            NetworkStream stream;
            lock (_sync)
            {
                stream = _stream;
                _stream = null;
                _socket = null;
            }
            // Disposal runs outside the lock, so a blocking dispose cannot hold up other users of
            // _sync.
            stream?.Dispose();
            Interlocked.Exchange(ref _heartbeatAck, null)?.TrySetResult(false);
        }

        NetworkStream GetStream()
        {
            lock (_sync)
            {
                if (_stream == null)
                    throw new IOException("Not connected to the chat server.");
                return _stream;
            }
        }

        async Task Write(NetworkStream stream, string cmd, object body)
        {
            await _writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await ProtocolFrame.WriteAsync(stream, cmd, body).ConfigureAwait(false);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        void SetStatus(ClientStatus status)
        {
            // Repeated statuses raise nothing, so handlers see only real changes.
            if (Status == status)
                return;
            Status = status;
            Raise(ClientEventType.ClientStatusChanged, status);
        }

        void Raise(ClientEventType type, object arg)
        {
            // Saving and restoring the previous id keeps nested raises, such as SetStatus called
            // from a handler, from clearing the outer thread's mark.
            var raisingThread = _raisingThread;
            _raisingThread = Environment.CurrentManagedThreadId;
            try
            {
                OnNewEvent?.Invoke(this, type, arg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error in a chat client event handler.");
            }
            finally
            {
                _raisingThread = raisingThread;
            }
        }
    }
}

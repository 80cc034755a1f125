/*
 * Bridges a chat connection and a per-user local SQLite store. Events from the chat client come in
 * through one handler, which routes each kind: login rebuilds the Web API address and API client,
 * disconnects and login errors drive a bounded retry count, and message batches are saved, linked
 * into sessions and pushed to the home page. Each batch then updates the stored gaps of server
 * receive times still to be pulled, and the chat client is asked to sync the next one. OpenSQLite
 * has to run before message, routing or home-page work, since those paths use the connection and
 * MyHomePage it sets up. The static WebApis address set by the constructor is replaced after each
 * login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Net;
using System.Threading;
using Bellanex.ChatClient.VM;
using SQLite;
using NLog;
using Common;
using Newtonsoft.Json;
using AccessPoint.API.V1.Models;
using Bellanex.Interfaces;
using AccessPoint.API.Models;
using Bellanex.RestClient;
using Bellanex.AccessPoint.WebAPI;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient : IDisposable, IDYHCredentialProvider
    {
        #region IDYHCredentialProvider implementation

        /// <summary>
        /// Reading this.Uid throws InvalidOperationException while neither the cached uid nor the
        /// chat client's uid is set, so before login this getter throws rather than returning null.
        /// </summary>
        string IDYHCredentialProvider.UserID
        {
            get
            {
                if (this.Uid != 0)
                    return this.Uid.ToString();
                return null;
            }
        }

        /// <summary>
        /// Gives the chat client's current session key as Base64 text, or null when there is no key
        /// yet.
        /// </summary>
        string IDYHCredentialProvider.SessionKey
        {
            get
            {
                if (this.SessionKey != null)
                    return Convert.ToBase64String(this.SessionKey);
                return null;
            }
        }

        #endregion

        #region AccessPointClient

        /// <summary>
        /// Stays null until the first Loggedin event builds it, so API calls made before login fail
        /// on a null client.
        /// </summary>
        public AccessPointAPI AccessPointClient
        {
            get;
            private set;
        }

        #endregion

        #region Public Events

        public event EventNotification NewEvent;

        #endregion

        #region Public Property
        public ViewModelClientStatus Status { get; private set; }
        public string StatusMessage { get; private set; }
        /// <summary>
        /// Highest server receive time seen so far; ProcessMessageSequence raises it and writes it
        /// to ts.txt, and OnNewMessages compares incoming messages against it.
        /// </summary>
        public long CurrentTimestamp;
        public string _CurrentUserDataDirectory;
        /// <summary>
        /// Names the per-user subfolder under &lt;root&gt;/UD that holds vm.db and ts.txt; a blank
        /// value is filled lazily from GetUserDataDirectory on first read.
        /// </summary>
        public string CurrentUserDataDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_CurrentUserDataDirectory))
                    _CurrentUserDataDirectory = this.GetUserDataDirectory();
                return _CurrentUserDataDirectory;
            }
            set
            {
                _CurrentUserDataDirectory = value;
            }
        }

        /// <summary>
        /// Caches the chat client's uid on the first non-zero read, so later reads no longer depend
        /// on the chat client; reading it before login throws.
        /// </summary>
        public long Uid
        {
            get
            {
                if (_Uid == 0)
                {
                    if (_chatClient.Uid == 0)
                        throw new InvalidOperationException("Uid==0");
                    _Uid = _chatClient.Uid;
                }
                return _Uid;
            }
        }
        /// <summary>
        /// Unlike Uid this is not cached and is read from the chat client on every access.
        /// </summary>
        public byte[] SessionKey => _chatClient.SessionKey;

        #endregion

        #region Private Fields

        /// <summary>
        /// Outgoing messages go to one block and big-file messages to the other; with default
        /// options each block runs its handler on one item at a time, and the two blocks run
        /// independently.
        /// </summary>
        ActionBlock<SendingQueue> _SendingQueue;
        ActionBlock<SendingQueue> _BigFileSendingQueue;
        ManualResetEvent MyMessageSent;
        public ChatClient _chatClient;
        public long LastConnectTime;
        List<long> MessageReadList;
        ActionBlock<long> MessageReadTaskQueue;
        public HomePage MyHomePage;
        /// <summary>
        /// MaxDegreeOfParallelism = 1 makes AlterConnection handle connection commands one after
        /// another in posting order.
        /// </summary>
        ActionBlock<ConnectionCommand> ConnectionQueue;
        long _Uid;
        /// <summary>
        /// Counts disconnect notices since the last successful login; Loggedin resets it, and it is
        /// checked against MaxConnectionFailCount before any automatic reconnect.
        /// </summary>
        int CumulativeConnectFail;

        /// <summary>
        /// Relative paths that the constructor appends to the pre-login API server address to fill
        /// the two static storage URLs below.
        /// </summary>
        public const string FileStorageFolderPath = @"/api/file/";
        public const string MediaFileStorageFolderPath = @"/api/media/";
        /// <summary>
        /// Static, so every instance shares these URLs and each new instance overwrites them.
        /// </summary>
        private static string userFileStorage = null;
        private static string userMediaFileStorage = null;
        private IPlatformInfo _platformInfo;
        public int MaxConnectionFailCount;

        #endregion

        #region Constructor
        /// <summary>
        /// For UI
        /// </summary>
        public ViewModelClient(IPlatformInfo info, int maxConnectionFailCount = 5)
        {
            // The event handler is attached right after the chat client is created, before any
            // connection command can be processed, so no client event goes unhandled.
            this._platformInfo = info;
            this.ConnectionQueue = new ActionBlock<ConnectionCommand>(AlterConnection, new ExecutionDataflowBlockOptions() { MaxDegreeOfParallelism = 1 });
            this._chatClient = new ChatClient(this._platformInfo.GetClientDeviceInfo());
            this._chatClient.OnNewEvent += _chatClient_OnNewEvent;
            this._SendingQueue = new ActionBlock<Bellanex.ChatClient.VM.SendingQueue>(_PostMessage);
            this._BigFileSendingQueue = new ActionBlock<Bellanex.ChatClient.VM.SendingQueue>(_PostBigFileMessage);
            this.MyMessageSent = new ManualResetEvent(false);

            this.MessageReadList = new List<long>();
            this.MessageReadTaskQueue = new ActionBlock<long>(SendMessageReadStatus);

            // Before login the Web API points at the configured not-logged-in server; the Loggedin
            // branch of the event handler later replaces WebApis.ServerAddr with the server
            // actually connected to.
            var clientCfg = GetCurrentClientConfig();
            WebApis.ServerAddr = clientCfg.GetNotLoggedInAPIServer();
            WebApis.HostName = new Uri(clientCfg.GetNotLoggedInAPIServer()).Host;

            userFileStorage = clientCfg.GetNotLoggedInAPIServer() + FileStorageFolderPath;
            userMediaFileStorage = clientCfg.GetNotLoggedInAPIServer() + MediaFileStorageFolderPath;

            this.MaxConnectionFailCount = maxConnectionFailCount;
        }

        #endregion

        #region Private Field:SQLite

        /// <summary>
        /// Null until OpenSQLite runs; most methods below use it directly.
        /// </summary>
        SQLiteConnection _sqliteConnection;

        public void OpenSQLite()
        {
            // The database path is <root>/UD/<user dir>/vm.db. Whether the file exists is checked
            // before opening, because opening with the Create flag would create it and hide that
            // this is a new database.
            var p = Path.Combine(this._platformInfo.GetRootFolder(), "UD", this.CurrentUserDataDirectory);
            var dbpath = Path.Combine(p, "vm.db");
            bool create = !File.Exists(dbpath);
            if (create)
            {
                Directory.CreateDirectory(p);
            }

            // The lock and null check make a second call return early, so the connection and
            // MyHomePage are built only once. FullMutex serializes access because the connection
            // is used from dataflow blocks and thread-pool tasks.
            lock (this)
            {
                if (this._sqliteConnection != null)
                    return;
                this._sqliteConnection = new SQLiteConnection(dbpath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
            }
            // A new file gets its tables created; an existing one is migrated, and a failed
            // migration throws before MyHomePage is set.
            if (create)
                this.InitTables();
            else
            {
                var migration = new Database.DatabaseMigration(this._sqliteConnection.DatabasePath);
                if (!migration.Migrate())
                    throw new Exception("Database migration failed.");
            }
            this.MyHomePage = new HomePage(this._sqliteConnection);
            // Home-page saves are re-raised as HomePageUpdated with this instance as the sender.
            this.MyHomePage.Saved += (object sender, HomePageUpdatedEventArgs args) => HomePageUpdated?.Invoke(this, args);
        }
        #endregion

        /// <summary>
        /// 获取本地SQLite数据库的文件路径。
        /// </summary>
        /// <returns>本地SQLite数据库的文件路径。</returns>
        public string GetDBFilePath() {
            // Builds the same path that OpenSQLite opens.
            return Path.Combine(this._platformInfo.GetRootFolder(), "UD", this.CurrentUserDataDirectory, "vm.db");
        }

        #region Dispose
        public void Dispose()
        {
            Logger.Info("VMClient is disposing");
            // Waits at most ten seconds for pending init work; a faulted task only surfaces as an
            // AggregateException, which is ignored so shutdown continues.
            try { _initWork?.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
            // The chat client is released before the SQLite connection, because its event handler
            // writes to that connection.
            this._chatClient?.Dispose();
            this._chatClient = null;
            this._sqliteConnection?.Dispose();
            this._sqliteConnection = null;
            LogManager.Flush();
        }
        #endregion

        #region Client Service

        /// <summary>
        /// Every branch runs inside one try, so an exception from any event is logged and never
        /// reaches the chat client that raised it.
        /// </summary>
        private void _chatClient_OnNewEvent(ChatClient client, ClientEventType eventtype, object arg)
        {
            try
            {
                switch (eventtype)
                {
                    case ClientEventType.Loggedin:
                        {
                            // Builds the API address from the connected server's IP and the
                            // configured API port, using https when TLS is set. An IPv6 address is
                            // wrapped in square brackets, as URL syntax requires for an IP literal
                            // followed by a port.
                            var port = this._chatClient.cfg.APIPort;
                            string urlPrefix = null;
                            string hostName = null;
                            if (this._chatClient.cfg.APIUseTls)
                                urlPrefix = "https";
                            else
                            {
                                urlPrefix = "http";
                                WebApis.ServerAddr = string.Format("http://{0}:{1}", this._chatClient.ConnectedServer, port);
                            }
                            if (this._chatClient.ConnectedServer.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                            {
                                hostName = "[" + this._chatClient.ConnectedServer.ToString() + "]";
                            }
                            else {
                                hostName = this._chatClient.ConnectedServer.ToString() ?? "";
                            }
                            WebApis.ServerAddr = String.Format("{0}://{1}:{2}", urlPrefix, hostName, port);

                            // The credentials object gets this instance, which supplies UserID and
                            // SessionKey through the explicit IDYHCredentialProvider members
                            // above.
                            this.AccessPointClient = new AccessPointAPI(new Uri(WebApis.ServerAddr), this._chatClient.cfg.GetHostName(), new RENVILINAuthenticationCredentials(this));
                            this.CumulativeConnectFail = 0;
                            // 获取推送Token
                            try
                            {
                                // A failed push-token upload is only logged and does not stop the
                                // rest of the login handling.
                                var info = this.GetDeviceToken();
                                if (info != null && !string.IsNullOrWhiteSpace(info.DeviceToken)) {
                                    WebApis.UpdatePushInfo(this._chatClient.DeviceID, info.Provider, info.DeviceToken, info.Platform, this._chatClient.Uid, this._chatClient.SessionKey);
                                }
                            }
                            catch (Exception ex) {
                                Logger?.Error(ex, "Error uploading push token after login.");
                            }

                            // Needs MyHomePage from OpenSQLite; if it is missing, the exception
                            // goes to the outer catch and the credentials sync below never starts.
                            this.MyHomePage.MyUid = this.Uid;
                            // 上传用户名密码，以后继续用于调用API的登录验证
                            Task.Run(() => {
                                try
                                {
                                    string username;
                                    string password;
                                    string displayName;
                                    long uid;
                                    this.LoadLogin(out username, out password, out displayName, out uid);
                                    if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                                    {
                                        Logger?.Error("Username or password is null. Skipping credentials sync.");
                                        return;
                                    }
                                    this.SyncCredentials?.Invoke(this, new UserCredentialsEventArgs()
                                    {
                                        Username = username,
                                        Password = password,
                                        UserId = this._chatClient.Uid
                                    });
                                }
                                catch (Exception ex) {
                                    Logger?.Error(ex, "Error syncing credentials after login.");
                                }
                            });
                        }
                        break;
                    case ClientEventType.ClientStatusChanged:
                        this.FireEvent(ViewModelEventType.ConnectionChanged, arg);
                        break;
                    case ClientEventType.NewMessage:
                        // The cast assumes the chat client passes a SyncResponseMessage; any other
                        // argument throws and is logged by the outer catch.
                        var syncResponseMessage = (Chat.Common.Protocol.SyncResponseMessage)arg;
                        this.OnNewMessages(syncResponseMessage);
                        break;
                    case ClientEventType.Error:
                        var error = (Chat.Common.Protocol.ErrorProtocolMessage)arg;
                        // Example with the default limit of 5: an invalid fast login after 4
                        // disconnects retries through CheckConnection, but after 5 the error
                        // message is stored, the status becomes LoginFailedWithMessage and an
                        // Error event is fired.
                        if (error.ErrCode == (int)Chat.Common.ErrorCodes.InvalidFastLogin && this.CumulativeConnectFail< this.MaxConnectionFailCount)
                        {// Web API 调用错误：登录无效
                            this.CheckConnection();
                        }
                        else
                        {
                            this.StatusMessage = error.ErrorMessageInSimpleChinese;
                            this.Status = ViewModelClientStatus.LoginFailedWithMessage;
                            this.FireEvent(ViewModelEventType.Error, arg);
                        }
                        break;
                    case ClientEventType.WillDisconnected:
                        // The count goes up before the check, so with a limit of 5 the first four
                        // disconnects schedule a reconnect and the fifth and later ones do not,
                        // until a login resets it.
                        this.CumulativeConnectFail++;
                        if (this.CumulativeConnectFail < this.MaxConnectionFailCount) {
                            Task.Run(async () =>
                            {
                                // 产生一个缓冲延迟，使得客户端状态可以先通知到前端UI
                                await Task.Delay(300);
                                this.CheckConnection();
                            });
                        }
                        break;
                    case ClientEventType.ShouldCleanIPCache:
                        // the cached client config doesn't work, remove it from local
                        this.DeleteCachedClientConfig();
                        // Only a boolean false starts a reconnect; a null argument skips it, and
                        // an argument of another type fails the cast.
                        if (arg != null && !(bool)arg)
                        {//如果arg为真值，说明之前已经发送过 BeginReConnect命令了，因此不需要再发BeginReConnect命令了
                            this._BeginReConnect(true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error handling ChatClient event " + e.Message + " " + e.StackTrace + ".");
            }
        }
        #endregion

        #region Public Action
        /// <summary>
        /// 重新发送某一条已经发送过但是失败的/等待重发的消息。
        /// </summary>
        /// <param name="ClientTrackID">消息的ClientTrackID.</param>
        public void RePostMessage(long ClientTrackID, long routeby = 0)
        {
            // An unknown ClientTrackID does nothing. Otherwise the old SendingQueue row keyed by
            // that id is removed, the message gets the current UTC file time as both its new track
            // id and timestamp, and it is saved and posted again.
            var msg = this._sqliteConnection.Table<Bellanex.ChatClient.VM.SQLiteChatMessage>()
                    .Where(x => x.ClientTrackID == ClientTrackID).Take(1).FirstOrDefault();
            if (msg != null)
            {
                this._sqliteConnection.Delete<SendingQueue>(msg.ClientTrackID);
                msg.TimeStamp = msg.ClientTrackID = DateTime.UtcNow.ToFileTime();
                this._sqliteConnection.Update(msg);
                this.PostMessageAsync(msg, routeby);
            }
        }                
        #endregion

        #region Private
        /// <summary>
        /// MessageSequence rows, keyed by LowerBound, record ranges of server receive times still
        /// to be pulled. Example: a stored gap [100,500] and a response with LowerBound 100,
        /// UpperBound 400 whose last message is at 250. The gap is cut to [250,500], extending it
        /// to 400 changes nothing, and SyncStatus(250,500) asks for the rest.
        /// </summary>
        private void ProcessMessageSequence(Chat.Common.Protocol.SyncResponseMessage syncResponseMessage)
        {
            VM.MessageSequence messageSequence = null;
            if (syncResponseMessage != null)
            {
                //the new messages processing is not done here, just update record primitively
                if (syncResponseMessage.Messages?.Count > 0)
                {
                    // Uses the batch's last message as its newest, so this relies on Messages
                    // being in ascending receive-time order.
                    Chat.Common.Protocol.MessageForClient lastMessage = syncResponseMessage.Messages.Last();
                    #region UpdateLastMessageTimestamp
                    if (lastMessage.InstanceReceiveTime > this.CurrentTimestamp)
                    {
                        this.SetLastMessageTimestamp(lastMessage.InstanceReceiveTime);
                        this.CurrentTimestamp = lastMessage.InstanceReceiveTime;
                    }
                    #endregion
                    //remove consumed range
                    messageSequence = this.RemovePersistMessageSequenceGap(syncResponseMessage.LowerBound, lastMessage.InstanceReceiveTime);
                    if (messageSequence == null)
                    {
                        // No stored gap started at LowerBound, so the part of the response range
                        // after the last message is recorded as a new gap when it is not empty.
                        if (lastMessage.InstanceReceiveTime < syncResponseMessage.UpperBound)
                        {//整个区间的消息虽然已经获取到了，但是，messageseq里并没法获取到最后的消息（最后延迟未发出的）
                            messageSequence = this.PersistMessageSequenceGap(lastMessage.InstanceReceiveTime, syncResponseMessage.UpperBound);
                        }
                    }
                    else {
                        messageSequence = this.PersistMessageSequenceGap(lastMessage.InstanceReceiveTime, syncResponseMessage.UpperBound);
                    }

                }
                else if (syncResponseMessage.LowerBound < syncResponseMessage.UpperBound)
                {
                    messageSequence = this.RemovePersistMessageSequenceGap(syncResponseMessage.LowerBound, syncResponseMessage.UpperBound);
                    //No message, but within the gap, don't handle next gap now
                }
            }
            if (messageSequence != null)
            {
                this._chatClient.SyncStatus(messageSequence.LowerBound, messageSequence.UpperBound, 0, 0);
            }
            else
            {
                //a new pull, continue next gap
                messageSequence = this.GetMessageSequence();
                if (messageSequence != null)
                {
                    this._chatClient.SyncStatus(messageSequence.LowerBound, messageSequence.UpperBound, 0, 0);
                }
            }
        }

        public void RealoadIDInfo(long id, byte idtype, Action callback = null)
        {
            // Takes the first message returned for the session and refreshes its user and group
            // info on the thread pool; with no messages the callback is never invoked.
            var list = this.GetSessionMessages(id, (UidType)idtype, 0, 1);
            if (list == null || list.Count <= 0)
                return;
            Task.Run(() => this.PrefetchIDInfo(list[0], callback));
        }

        private void PrefetchIDInfo(VM.SQLiteChatMessage msg, Action callback = null)
        {
            try
            {
                UserInfo s = null, r = null;
                if (msg.SenderType == (byte)UidType.User)
                {
                    s = this.GetUserInfoFromLocalCache(msg.SenderID);
                }
                if (msg.ReceiverType == (byte)UidType.User)
                {
                    r = this.GetUserInfoFromLocalCache(msg.ReceiverID);
                }
                // && binds tighter than ||, so this asks whether a user sender lacks a cached name
                // or a user receiver lacks one. Either case fetches every user of the message from
                // the Web API by its receive time and stores them in one transaction.
                if (msg.SenderType == (byte)UidType.User && string.IsNullOrEmpty(s?.Name) ||
                    msg.ReceiverType == (byte)UidType.User && string.IsNullOrEmpty(r?.Name))
                {
                    var list = WebApis.GetUsersInfoByMsgID(msg.InstanceReceiveTime, this.Uid, this._chatClient.SessionKey);
                    this._sqliteConnection.RunInTransaction(() => {
                        foreach (var apiinfo in list)
                        {
                            this._sqliteConnection.InsertOrReplace(UserInfo.FromWebResponse(apiinfo));
                        }
                    });
                }

                if (msg.SessionType == (byte)UidType.User)
                {
                    // s and r still hold the values read before the refresh; when the chosen one
                    // is null, the cache is read again and may now have the fetched user.
                    var info = msg.SessionID == msg.ReceiverID ? r : s;
                    if (info == null)
                        info = this.GetUserInfoFromLocalCache(msg.SessionID);
                    if (info != null)
                        this.UpdateRouteBy(info.Uid);
                }
                if (msg.ReceiverType == (byte)UidType.GroupChat && this.GetChatGroupInfoFromLocalCache(msg.ReceiverID) == null)
                {
                    this.FetchGroup(msg.ReceiverID, msg.InstanceReceiveTime);
                }
                // The callback runs only when every step succeeded; after an exception it is
                // skipped and only a log entry remains.
                callback?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Error($"Error prefetching user info.{msg.InstanceReceiveTime} {ex.Message} {ex.StackTrace}");
            }
        }

        public async Task UpdateRouteBy(long userId, bool forced = false)
        {
            // if contact, no need to request routing
            if (this._sqliteConnection.Find<ContactItem>(userId) != null)
                return;
            var cache = this.GetUserInfoFromLocalCache(userId);
            // Unless forced, a cached RouteBy that points to a known school is kept. Otherwise the
            // API is asked with the cached user name, and the first School_ID returned, or 0 when
            // there is none, is saved. A null AccessPointClient before login fails inside the try
            // and is only logged.
            if (!forced && cache.RouteBy > 0 && this.GetSchool(cache.RouteBy) != null)
                return;

            try
            {
                var body = new APIGetSchoolsForRouting() { Username = cache.Name };
                var info = await this.AccessPointClient.User.GetSchoolsForRoutingAsync(body);
                cache.RouteBy = info.Result?.Length>0? info.Result[0].School_ID:0;
                this._sqliteConnection.Update(cache);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error requesting routing information.");
            }
        }

        /// <summary>
        /// Never returns null; a null response or one with no messages gives an empty list.
        /// </summary>
        private List<VM.SQLiteChatMessage> GetSQLiteChatMessageFromSyncResponseMessage(Chat.Common.Protocol.SyncResponseMessage syncResponseMessage)
        {
            if (syncResponseMessage != null)
            {
                if (syncResponseMessage.Messages?.Count > 0)
                {
                    return syncResponseMessage.Messages.Select(m=> VM.SQLiteChatMessage.FromClientMessage(m)).ToList();
                }
            }
            return new List<SQLiteChatMessage>();
        }
        /// <summary>
        /// 分析出哪些是更新过去的，哪些是新增加的。
        /// </summary>
        public void GetNewMessageDelta(List<VM.SQLiteChatMessage> old, List<VM.SQLiteChatMessage> newMessages, out List<int> updates, out List<VM.SQLiteChatMessage> added)
        {
            added = new List<SQLiteChatMessage>();
            updates = new List<int>();
            for (int i = 0, l = newMessages.Count; i < l; i++)
            {
                var newMsg = newMessages[i];
                if (newMsg.SenderID == this.Uid && newMsg.SenderType == (byte)UidType.User && newMsg.ClientTrackID != 0)
                {//需要剔除掉自己发送的消息
                    var idx = old.FindIndex(x => x.ClientTrackID == newMsg.ClientTrackID);
                    if (idx != -1)
                    {
                        old[idx] = newMsg;
                        updates.Add(idx);
                        continue;
                    }
                }
                if (old.FindIndex(x => x.InstanceReceiveTime == newMsg.InstanceReceiveTime) == -1)
                {
                    added.Add(newMsg);
                }
            }
        }

        /// <summary>
        /// Old数组内容会被替换。
        /// </summary>
        /// <param name="old"></param>
        /// <param name="added"></param>
        public List<int> GetMergedMessageAndIndexes(List<VM.SQLiteChatMessage> old, List<VM.SQLiteChatMessage> added)
        {
            List<int> indexes = new List<int>();
            int o = 0, newp = 0;
            while (true)
            {
                if (o == old.Count)
                {
                    if (newp >= added.Count)
                        break;
                    var remaining = added.GetRange(newp, added.Count - newp);
                    for (int i = 0; i < remaining.Count; i++)
                    {
                        indexes.Add(old.Count + i);
                    }
                    old.AddRange(remaining);
                    break;
                }
                if (newp == added.Count)
                {
                    break;
                }
                var oldmsg = old[o];
                var newmsg = added[newp];
                if (newmsg.TimeStamp > oldmsg.TimeStamp)
                {
                    old.Insert(o, newmsg);
                    indexes.Add(o);
                    o++; newp++;
                    continue;
                }
                if (newmsg.TimeStamp == oldmsg.TimeStamp)
                {
                    o++; newp++;
                    continue;
                }
                o++;
            }
            return indexes;
        }
        #endregion
        private void OnNewMessages(Chat.Common.Protocol.SyncResponseMessage syncResponseMessage)
        {
            try
            {
                // Messages are handled in response order, and each one is saved, linked and
                // counted before the next.
                var list = this.GetSQLiteChatMessageFromSyncResponseMessage(syncResponseMessage);
                var sessions = new List<SQLiteChatMessage>();
                long lowerBound = syncResponseMessage.LowerBound;
                foreach (var msg in list)
                {
                    // Get SessionID
                    this.GenerateSessionID(msg);

                    // Get SenderInfo and ReceiverInfo
                    this.PrefetchIDInfo(msg);

                    // set PreviousMessage
                    msg.PreviousMessage = lowerBound;
                    lowerBound = msg.InstanceReceiveTime;

                    if (msg.Type == VM.MessageTypes.SystemMessage) {
                        // A system message that OnSystemMessage rejects is neither stored nor
                        // shown in a session, though the PreviousMessage chain has already moved
                        // past it.
                        if (!this.OnSystemMessage(msg, this.MyHomePage)) {
                            continue;
                        }
                    }
                    else if (msg.InstanceReceiveTime > CurrentTimestamp)
                        msg.Status = (byte)global::AccessPoint.API.Models.APIMessageReadStatus.Arrived;

                    // Save message
                    try
                    {
                        this._sqliteConnection.Insert(msg);
                    }
                    catch (Exception ex)
                    {
                        // A failed insert, such as a row already at the same receive time, is
                        // resolved by MoveSendingMessage and not by dropping the message.
                        this.MoveSendingMessage(msg);
                    }

                    // Update Session Info
                    var content = this.MyHomePage.GetContentFromMessage(msg);
                    if (msg.SenderType == (byte)UidType.User && msg.SenderID == this.Uid)
                    {// Message sent by me
                        this.MyHomePage.OnNewMessage(msg.SessionID, msg.SessionType, content, msg, false);
                    }
                    else
                    {// Message sent by other
                        this.MyHomePage.OnNewMessage(msg.SessionID, msg.SessionType, content, msg);
                    }
                    // Inserting at 0 leaves the list newest first for the SessionUpdate event.
                    sessions.Insert(0, msg);
                    if (msg.CompositedContent > 0) {
                        Task.Run(() => DoJobForCompositedMessage(msg));
                    }
                }

                // Saving, the unread badge and the home-page event happen only when this batch
                // changed the home page.
                if (this.MyHomePage.ShouldSave) {
                    this.MyHomePage.Save();
                    int total2 = this.MyHomePage.GetTotalUnread();
                    this.SetPromtNumber(PromptsCatalog.Sessions, total2);
                    this.FireEvent(ViewModelEventType.HomePageItem, null);
                }

                if (sessions.Count > 0)
                    this.FireEvent(ViewModelEventType.SessionUpdate, sessions);
                // Runs even for an empty batch so gap tracking and the next sync continue; an
                // exception earlier in the loop skips it.
                this.ProcessMessageSequence(syncResponseMessage);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private bool IsMessageSentByMe(SQLiteChatMessage sqLiteChatMessage) => sqLiteChatMessage.SenderType == (byte)UidType.User && sqLiteChatMessage.SenderID == this.Uid;

        /// <summary>
        /// Runs on the thread pool, so each branch catches and logs its own exceptions. For
        /// AnnouncementCreated the content is read as MessageZhihui JSON, and a non-zero ZhihuiId
        /// fetches that announcement.
        /// </summary>
        private void DoJobForCompositedMessage(SQLiteChatMessage sqLiteChatMessage)
        {
            switch (sqLiteChatMessage.CompositedContent)
            {
                case (byte)Chat.Common.MessageCompositedType.AnnouncementCreated:
                    MessageZhihui mztag;
                    try
                    {
                        mztag = JsonConvert.DeserializeObject<MessageZhihui>(sqLiteChatMessage.Content);
                        if (mztag.ZhihuiId != 0)
                        {
                            this.FetchAnnouncement(mztag.ZhihuiId);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                    break;
                case (byte)Chat.Common.MessageCompositedType.MediaFileReceived:
                    try
                    {
                        FireEvent(ViewModelEventType.MediaFileReceived, sqLiteChatMessage);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Downloads into &lt;filename&gt;.tmp first and replaces the target only after the
        /// download has finished, so a failed download leaves an existing file in place.
        /// </summary>
        public static void DownloadFile(string url, string filename)
        {
            WebClient webClient = new WebClient();
            if (File.Exists(filename + ".tmp"))
            {
                File.Delete(filename + ".tmp");
            }
            webClient.DownloadFile(url.Trim(), filename + ".tmp");
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.Move(filename + ".tmp", filename);
        }

        public void UpdateSQLiteChatMessage(SQLiteChatMessage msg)
        {
            // Writes the row whether or not one with the same primary key exists.
            this._sqliteConnection.InsertOrReplace(msg);
        }

        public long GetLastMessageTimestamp()
        {
            try
            {
                // ts.txt holds the eight raw bytes of a long in machine byte order. A missing,
                // short or unreadable file resets the stored value to -1 and returns -1.
                return System.BitConverter.ToInt64(File.ReadAllBytes(Path.Combine(this._platformInfo.GetRootFolder(), "UD", this.CurrentUserDataDirectory, "ts.txt")), 0);
            }
            catch (Exception e)
            {
                this.SetLastMessageTimestamp(-1);
                return -1;
            }
        }

        private void SetLastMessageTimestamp(long ts)
        {
            var filename = Path.Combine(this._platformInfo.GetRootFolder(), "UD", this.CurrentUserDataDirectory, "ts.txt");
            try

            {
                // If the write fails the file is deleted, so the next read falls back to -1
                // instead of reading partial bytes.
                File.WriteAllBytes(filename, BitConverter.GetBytes(ts));
            }
            catch (Exception e)
            {
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Finds the gap whose lower bound is exactly lowerBound; none gives null. A gap covered up
        /// to its end is deleted and gives null. Otherwise the unpulled tail [upperbound, old
        /// upper] is returned; since LowerBound is the key, it is deleted and re-inserted rather
        /// than updated.
        /// </summary>
        private VM.MessageSequence RemovePersistMessageSequenceGap(long lowerBound, long upperbound)
        {
            var seq = this._sqliteConnection.Find<VM.MessageSequence>(lowerBound);
            if (seq == null) return null;
            if (upperbound >= seq.UpperBound)
            {
                this._sqliteConnection.Delete(seq);
            }
            else
            {
                var seq2 = new VM.MessageSequence()
                {
                    UpperBound = seq.UpperBound,
                    LowerBound = upperbound,
                };
                this._sqliteConnection.Delete(seq);
                this._sqliteConnection.Insert(seq2);
                return seq2;
            }
            return null;
        }

        private VM.MessageSequence PersistMessageSequenceGap(long lowerBound, long upperbound)
        {
            // An empty or inverted range is not stored. A gap already starting at lowerBound is
            // only ever extended, never shrunk.
            if (lowerBound >= upperbound) return null;
            var seq = this._sqliteConnection.Find<VM.MessageSequence>(lowerBound);
            if (seq != null)
            {
                if (upperbound > seq.UpperBound)
                {
                    seq.UpperBound = upperbound;
                    this._sqliteConnection.InsertOrReplace(seq);
                }
                return seq;
            }
            var seq2 = new VM.MessageSequence()
            {
                LowerBound = lowerBound,
                UpperBound = upperbound,
            };
            this._sqliteConnection.Insert(seq2);
            return seq2;
        }

        private VM.MessageSequence GetMessageSequence()
        {
            // No ordering is applied, so which gap comes back is left to the table's row order.
            return this._sqliteConnection.Table<VM.MessageSequence>().Take(1).FirstOrDefault();
        }

        /// <summary>
        /// Called when inserting a server message failed. If the row at its receive time is my own
        /// pending message, the server copy takes that slot and the local record moves to the next
        /// free receive time; example: with 1000 and 1001 taken, it is re-inserted at 1002. A clash
        /// with someone else's message returns false and stores nothing.
        /// </summary>
        private bool MoveSendingMessage(VM.SQLiteChatMessage sqLiteChatMessage)
        {
            var existing = this._sqliteConnection.Find<VM.SQLiteChatMessage>(sqLiteChatMessage.InstanceReceiveTime);
            if (existing != null)
            {
                if (existing.SenderID == this.Uid && existing.SenderType == (byte)UidType.User && existing.ClientTrackID != 0)
                {//Move record
                    this._sqliteConnection.Delete<VM.SQLiteChatMessage>(sqLiteChatMessage.InstanceReceiveTime);
                    try
                    {
                        this._sqliteConnection.InsertOrReplace(sqLiteChatMessage);
                    }
                    catch (Exception e)
                    {
                        //上面一行兼容MessageId肯定不在的情况，消息不一定按照id的顺序穿过来，所以要特殊处理为replace
                    }
                    while (true)
                    {
                        existing.InstanceReceiveTime++;
                        if (this._sqliteConnection.Find<VM.SQLiteChatMessage>(existing.InstanceReceiveTime) == null)
                        {
                            try
                            {
                                this._sqliteConnection.Insert(existing);
                            }
                            catch (Exception e)
                            {
                                // An insert failed at a time that looked free; if a row now exists
                                // there the probing moves on, otherwise the error is rethrown.
                                if (this._sqliteConnection.Find<VM.SQLiteChatMessage>(existing.InstanceReceiveTime) == null)
                                {
                                    throw;
                                }
                                continue;
                            }
                            break;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // No row exists at that receive time, so a plain insert is tried and a failure is
            // logged and returns false.
            try
            {
                this._sqliteConnection.Insert(sqLiteChatMessage);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, $"MoveSendingMessage: Insert msg failed {this.Uid} {sqLiteChatMessage.InstanceReceiveTime}");
                return false;
            }
        }

        void GenerateSessionID(VM.SQLiteChatMessage sqLiteChatMessage)
        {
            // Fills the session fields in place on the message before it is saved.
            CalculateSessionInfo(sqLiteChatMessage.SenderID, sqLiteChatMessage.SenderType, sqLiteChatMessage.ReceiverID, sqLiteChatMessage.ReceiverType, out long id, out byte type);

            sqLiteChatMessage.SessionID = id;
            sqLiteChatMessage.SessionType = type;
        }
        /// <summary>
        /// 根据对话发送者和接受者来推算会话ID和会话类型
        /// </summary>
        public void CalculateSessionInfo(long sender_id, byte sender_type, long receiver_id, byte receiver_type, out long session_id, out byte session_type)
        {
            // 是群聊消息
            if (receiver_type == (byte)UidType.GroupChat)
            {
                session_id = receiver_id;
                session_type = receiver_type;
                return;
            }
            // 是单聊消息
            if (receiver_id == Uid && receiver_type == (byte)UidType.User)
            {
                // 收到消息，是从别人那边过来的
                session_id = sender_id;
                session_type = sender_type;
                return;
            }
            // 是自己发送给别人，或自己发送给群聊 的消息
            session_id = receiver_id;
            session_type = receiver_type;
        }
    }
}

/*
 * Logs the user in, keeps the server list cache current, stores per-login files, and keeps drafts
 * and home page previews in step with the local SQLite database. Connect makes a fresh user data
 * directory and posts a Connect command to ConnectionQueue, then blocks until _Connect, reached
 * through AlterConnection, reports back through FinishCallBack. On success the directory name is
 * saved to UserDataDir.txt and DoInitWork starts in the background. Every read, write or delete of
 * connection.data locks _platformInfo, and per-login files live under
 * UD/<CurrentUserDataDirectory>. Draft changes and read receipts go through the same database
 * connection and raise home page events once the data is written.
 */
namespace Bellanex.ChatClient
{
  using Chat.Common.Utilities;

  using Container.Common;

  using Bellanex.AccessPoint.WebAPI;
  using Bellanex.ChatClient.Database;
  using Bellanex.ChatClient.VM;
  using Bellanex.Interfaces;
  using Bellanex.Interfaces.Utilities;

  using global::AccessPoint.API.Models;
  using global::AccessPoint.API.V1.Models;

  using Newtonsoft.Json;
  using NLog;
  using SQLite;

  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Runtime;
  using System.Threading.Tasks;
  using System.Threading.Tasks.Dataflow;

  public partial class ViewModelClient : IDisposable, IDYHCredentialProvider
  {
    public event EventHandler<UserCredentialsEventArgs> SyncCredentials;

    public event EventHandler<HomePageUpdatedEventArgs> HomePageUpdated;

    public event EventHandler<ContactUpdatedEventArgs> NewContactAdded;

    public event EventHandler<MessageSentEventArgs> MessageSent;

    public event EventHandler<MessageFailedEventArgs> MessageFailed;

    public event EventHandler StoreVisibilityChanged;

    public void Connect(string user, string pwd)
    {
      // Credential listeners run on a worker thread with UserId 0, before the login result is
      // known.
      Task.Run(() => { SyncCredentials?.Invoke(this, new UserCredentialsEventArgs() { Username = user, Password = pwd, UserId = 0 }); });

      // A new 32-hex-digit directory name is made on every call, so each login gets its own data
      // folder.
      CurrentUserDataDirectory = Guid.NewGuid().ToString("N");

      // The event and the captured exc let the queued command hand its result back to this thread.
      ManualResetEvent finishevent = new ManualResetEvent(false);
      Exception exc = null;
      //登录的发起动作，先发起登录再做其他东西
      ConnectionQueue.Post(new ConnectionCommand()
      {
        Cmd = ConnectionCommandType.Connect,
        UserName = user,
        Password = pwd,
        FinishCallBack = e =>
        {
          exc = e;
          finishevent.Set();
        }
      });

      // Blocks until FinishCallBack runs, on success or failure, so this method is synchronous for
      // its callers.
      finishevent.WaitOne();
      finishevent.Dispose();

      // On failure the new directory and the UserDataDir.txt pointer are removed before the
      // exception is rethrown, so no half-made login stays on disk.
      if (exc != null)
      {
        CleanUserDataDirectory(CurrentUserDataDirectory);
        CurrentUserDataDirectory = null;
        throw exc;
      }

      SaveCurrentUserDataDirectory(CurrentUserDataDirectory);

      // 放到后台处理
      _initWork = Task.Run(DoInitWork);
    }

    async Task _Connect(ConnectionCommand cmd)
    {
      Logger.Info("Start _Connect");

      try
      {
        OpenSQLite();
        string username = cmd.UserName;
        string pwd = cmd.Password;
        // A blank user name means a reconnect with the saved login, read from login.data in the
        // current data directory.
        if (string.IsNullOrWhiteSpace(cmd.UserName))
        {
          // 如果登录信息为空，则先使用保存的登录信息
          LoadLogin(out username, out pwd, out string displayname, out long _uid);
          _Uid = _uid;
          MyHomePage.MyUid = _uid;
        }

        if (_chatClient.IsSocketConnected())
        {
          // File times count 100 ns ticks, so 20,000,000 is two seconds. A live socket connected
          // less than two seconds ago reports success without connecting again.
          if (DateTime.UtcNow.ToFileTime() - LastConnectTime < 20000000) // 距上次连接时间小于两秒钟内，直接返回成功
          {
            cmd.FinishCallBack?.Invoke(null);
            return;
          }
        }
        // The last stored message timestamp goes to the server along with the credentials.
        CurrentTimestamp = GetLastMessageTimestamp();
        _chatClient.Connect(GetCurrentClientConfig(), username, pwd, new byte[] { 1 }, CurrentTimestamp);
        if (_chatClient.Uid != 0)
        {
          _Uid = _chatClient.Uid;
        }

        // Set only after a successful Connect. Logout resets it to 0, so the next login is never
        // skipped as recent.
        LastConnectTime = DateTime.UtcNow.ToFileTime();

        cmd.FinishCallBack?.Invoke(null);
      }
      catch (Exception ex)
      {
        Logger.Error("_Connect Exception :" + ex.Message + ", " + ex.StackTrace);
        // Exceptions reach Connect through the callback and are not thrown here.
        cmd.FinishCallBack?.Invoke(ex);
      }

      Logger.Info("End _Connect");
    }



    /// <summary>
    /// 执行 连接/断开/重连 操作 
    /// </summary>
    async Task AlterConnection(ConnectionCommand cmd)
    {
      // Command types with no case here are ignored.
      switch (cmd.Cmd)
      {
        case ConnectionCommandType.Connect:
          await _Connect(cmd);
          break;
        case ConnectionCommandType.Disconnect:
          _Disconnect(null);
          break;

        case ConnectionCommandType.Reconnect:
          await _ReConnect(cmd);
          break;

        case ConnectionCommandType.EnsureConnected:
          await _EnsureConnected();
          break;
      }
    }

    public void DoIdleWork()
    {
      Task.Run(async () =>
      {
        // Waits one second, then checks the cached server list against the bundled config in the
        // background.
        await Task.Delay(1000);
        var localconfig = UpdateLocalClientConfigCache(false);
        var bundleconfig = GetClientConfigInBundle();
        // Resolves the first bundled address. Only the first entry of each address list is
        // compared.
        var currentservers = ServerConnetion.DNSLookup(bundleconfig.ServerAddressList[0], 100);
        // A null cache, which UpdateLocalClientConfigCache returns after it refreshes the file,
        // skips every check.
        if (localconfig != null && currentservers != null && currentservers.Length > 0)
        {
          var localconfigclass = ClientConfig.LoadFromString(localconfig);
          if (String.Compare(localconfigclass.ServerAddressList[0], bundleconfig.ServerAddressList[0], true) != 0)
          {
            // server address has changed
            DeleteCachedClientConfig();
            _BeginReConnect(true);
          }
          else
          {
            // A change in the number of resolved addresses also counts as a server change.
            if (currentservers.Length != localconfigclass.PreferredServer.Count)
            {
              // server address count has changed
              DeleteCachedClientConfig();
              _BeginReConnect(true);
            }
            else
            {
              var servers = currentservers.Select(x => x.ToString()).ToList();
              servers.Sort();
              localconfigclass.PreferredServer.Sort();
              for (int i = 0; i < servers.Count; i++)
              {
                // Compared without case. The first mismatch deletes the cache, starts a reconnect
                // and ends the loop.
                if (String.Compare(localconfigclass.PreferredServer[i], servers[i], true) != 0)
                {
                  // server address has changed.
                  DeleteCachedClientConfig();
                  _BeginReConnect(true);
                  return;
                }
              }
            }
          }
        }
      });
    }

    public void DeleteCachedClientConfig()
    {
      string fn = Path.Combine(_platformInfo.GetRootFolder(), "connection.data");
      // _platformInfo is the shared lock for all access to connection.data.
      lock (_platformInfo)
      {
        File.Delete(fn);
      }
    }

    private ClientConfig GetClientConfigInBundle()
    {
      return ClientConfig.LoadFromString(_platformInfo.GetClientConfig());
    }

    /// <summary>
    /// Prefers the cached connection.data. A cache that fails to load, has no server addresses or
    /// throws is deleted, and the bundled config is used.
    /// </summary>
    private ClientConfig GetCurrentClientConfig()
    {
      string fn = Path.Combine(_platformInfo.GetRootFolder(), "connection.data");
      try
      {
        if (File.Exists(fn))
        {
          ClientConfig config = null;
          lock (_platformInfo)
          {
            config = ClientConfig.Load(fn);
          }

          if (config != null)
          {
            if (config.ServerAddressList?.Count > 0)
            {
              return config;
            }
          }
          DeleteCachedClientConfig();
          return ClientConfig.LoadFromString(_platformInfo.GetClientConfig());
        }
      }
      catch (Exception)
      {
        DeleteCachedClientConfig();
        return ClientConfig.LoadFromString(_platformInfo.GetClientConfig());
      }

      return ClientConfig.LoadFromString(_platformInfo.GetClientConfig());
    }

    public string UpdateLocalClientConfigCache(bool force)
    {
      string fn = Path.Combine(_platformInfo.GetRootFolder(), "connection.data");
      FileInfo fi = new FileInfo(fn);
      // The cache is reused only when force is false and the file exists.
      if (!force && fi.Exists)
      {
        // 如果文件创建/更新时间未超过3天，则不首先更新最优服务器节点缓存
        TimeSpan ts = DateTime.UtcNow - fi.LastWriteTimeUtc;
        // Days is the whole-day part, so 2 days 23 hours gives 2 and the cache is reused. At 72
        // hours it gives 3 and the list is rebuilt.
        if (ts.Days < 3)
        {
          lock (_platformInfo)
          {
            return File.ReadAllText(fn);
          }
        }
      }
      var bundle = ClientConfig.LoadFromString(_platformInfo.GetClientConfig());
      // Servers behind the first bundled address are ranked by latency on the bundled port.
      var preference = ServerConnetion.SortBaseOnLatency(bundle.ServerAddressList[0], bundle.Port);
      // An empty ranking leaves any old file in place.
      if (preference?.Count > 0)
      {
        bundle.PreferredServer = preference.Select(x => x.ToString()).ToList();
        DeleteCachedClientConfig();
        lock (_platformInfo)
        {
          bundle.Save(fn);
        }
      }
      // Null after a refresh, even a successful one. Only a reused cache returns its text.
      return null;
    }



    async Task MigrateUserFigures()
    {
      // The flag file makes this migration run once per data directory. It is written only at the
      // end, so any exception before it leads to a rerun on a later call.
      string fn = Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory, "PrefsUpdated.flag");
      if (!File.Exists(fn))
      {
        try
        {
          // Sessions
          var prefs = WebApis.GetUsersFigure(Uid, SessionKey);
          _sqliteConnection.RunInTransaction(() =>
          {
            // Session preferences are written in one transaction. Rows missing from the response
            // are kept.
            foreach (var item in prefs)
            {
              // 插入或者更新
              _sqliteConnection.InsertOrReplace(SessionPreferences.FromWebResponse(item));
            }
          });
          // 群组
          var localGroups = _sqliteConnection.Table<ChatGroupInfo>().Select(x => x.GID).ToList();
          var groups = new List<ChatGroupInfo>(localGroups.Count);
          foreach (var id in localGroups)
          {
            try
            {
              // Each cached group is fetched again one by one. A failed fetch skips that group and
              // leaves its old row.
              var r = await this.AccessPointClient.ChatGroup.GetInfoAsync(new APIGetChatGroupInfo() { GroupID = id }).ConfigureAwait(false);
              if (r.Success && r.Result != null)
              {
                var p = r.Result;
                var g = new ChatGroupInfo() { GID = id, OriginalName = p.Name, ChatGroupType = p.ChatGroupType, Avatar = p.Avatar, Status = ChatGroupStatus.OK, ZhihuiId = p.ZhiHui_ID, School_Class_ID = p.School_Class_ID, School_ID = p.School_ID };
                if (p.Settings != null)
                {
                  g.IsMessagingRestricted = p.Settings.RejectButAdmin;
                  g.AddUserPolicy = p.Settings.AddUserPolicy;
                  // The push-off window goes from the first mute range's start to the last range's
                  // end, in milliseconds.
                  if (p.Settings.MuteUtcTime?.Count > 0)
                  {
                    g.GroupPushDisabledStartAt = p.Settings.MuteUtcTime.First().FromMillisecond;
                    g.GroupPushDisabledEndAt = p.Settings.MuteUtcTime.Last().ToMillisecond;
                  }
                }
                // Remark name and mute are reset here, since the group info response does not
                // carry them.
                g.IsthereRemarkName = false;
                g.RemarkName = null;
                g.Mute = 0;
                g.Version = DateTimeOffset.Now.ToFileTime();
                groups.Add(g);
              }
            }
            catch
            {

            }
          }

          // 插入或者更新
          _sqliteConnection.RunInTransaction(() =>
          {
            foreach (var g in groups)
            {

              _sqliteConnection.InsertOrReplace(g);
            }
          });

          // Users
          var localUsers = _sqliteConnection.Table<UserInfo>().Select(x => x.Uid).ToList();
          var users = new List<UserInfo>(localUsers.Count);
          foreach (var id in localUsers)
          {
            try
            {
              // A stored message the user sent or received supplies the InstanceReceiveTime the
              // server uses to look up that user. Users with no message are not refreshed.
              var lastmsg = _sqliteConnection.Table<SQLiteChatMessage>().FirstOrDefault(x => (x.SenderType == (byte)UidType.User && x.SenderID == id) || (x.ReceiverType == (byte)UidType.User && x.ReceiverID == id));
              if (lastmsg != null)
              {
                var sender = WebApis.GetUsersInfoByMsgID(lastmsg.InstanceReceiveTime, Uid, SessionKey).FirstOrDefault(u => u.Uid == id);
                if (sender != null)
                {
                  users.Add(new UserInfo() { Uid = id, Name = sender.Name, OriginalDisplayName = sender.DisplayName, AvatarUri = sender.AvatarUri, IsthereRemarkName = false, RemarkName = null, Mute = 0, PhoneticName = null, RouteBy = 0 });
                }
              }
            }
            catch
            {

            }
          }

          // 插入或者更新
          _sqliteConnection.RunInTransaction(() =>
          {
            foreach (var u in users)
            {
              _sqliteConnection.InsertOrReplace(u);
            }
          });

          // The flag is written before the events, so listeners that reload data do not start the
          // migration again.
          File.WriteAllText(fn, Environment.NewLine);
          FireEvent(ViewModelEventType.HomePageItem, null);
          FireEvent(ViewModelEventType.ContactUpdate, null);
          FireEvent(ViewModelEventType.NameUpdate, null);
        }
        catch (Exception)
        {
        }
      }
    }

    // Dispose lets it finish, so the database is not closed under its writes.
    Task _initWork;

    async Task DoInitWork()
    {
      // The profile cache is awaited first. The three retried steps below run one after another on
      // this task.
      await UpdateMyProfileCache().ConfigureAwait(false);
      RunWithFailRetry(() =>
      {
        // Wait blocks until FetchUserInfo finishes, so a failure is thrown inside the retried
        // action and counts as a failed attempt.
        FetchUserInfo().Wait();
      }, true);
      RunWithFailRetry(() =>
      {
        UpdateSchoolListStatus(DateTime.Now.ToFileTimeUtc());
      }, true);
      // With nothrow true, any step that fails all three attempts is dropped, and the later steps
      // still run.
      RunWithFailRetry(UpdateUserFigureList, true);
    }

    /// <summary>
    /// Up to three attempts with a 300 ms sleep after each failure. For example, two failures and
    /// then a success take about 600 ms of sleep. With nothrow false, the third failure is
    /// rethrown. A null action counts as one successful attempt.
    /// </summary>
    public void RunWithFailRetry(Action a, bool nothrow = false)
    {
      const int maxRetry = 3;
      for (int i = 0; i < maxRetry; i++)
      {
        try
        {
          a?.Invoke();
        }
        catch (Exception)
        {
          if (i == maxRetry - 1 && !nothrow)
          {
            throw;
          }
          Thread.Sleep(300);
          continue;
        }
        break;
      }
    }

    private void UpdateUserFigureList()
    {
      // Same upsert of session preferences as the first part of MigrateUserFigures, without the
      // flag file.
      var r = WebApis.GetUsersFigure(Uid, SessionKey);
      _sqliteConnection.RunInTransaction(() =>
      {
        foreach (var item in r)
        {
          // 插入或者更新
          _sqliteConnection.InsertOrReplace(SessionPreferences.FromWebResponse(item));
        }
      });
    }

    public void Logout(Interfaces.Platform platform, string pushProvider)
    {
      // Push registration is removed in the background with the Uid and SessionKey read when the
      // task runs. Platforms other than Android and iOS send nothing, and so does a missing device
      // token.
      Task.Run(() =>
        {
          string devicetoken = GetDeviceToken()?.DeviceToken;
          if (!string.IsNullOrWhiteSpace(devicetoken))
          {
            switch (platform)
            {
              case Interfaces.Platform.Android:
                WebApis.RemovePushInfo(null, devicetoken, Interfaces.Platform.Android, Uid, SessionKey);
                break;

              case Interfaces.Platform.IOS:
                WebApis.RemovePushInfo(pushProvider, devicetoken, Interfaces.Platform.IOS, Uid, SessionKey);
                break;
            }
          }
        }
        );

      // Disconnects, resets the recent-connect time, deletes the per-login data and then disposes
      // this client.
      _chatClient.Disconnect();
      LastConnectTime = 0;
      CleanUserDataDirectory(CurrentUserDataDirectory);
      Dispose();
    }


    private void CleanUserDataDirectory(string s)
    {
      // The database connection is closed first so its file inside the directory can be deleted.
      _sqliteConnection?.Dispose();
      _sqliteConnection = null;
      try
      {
        // Each delete has its own try, so a failed directory delete still removes the pointer
        // file.
        Directory.Delete(Path.Combine(_platformInfo.GetRootFolder(), "UD", s), true);
      }
      catch
      {

      }

      try
      {
        File.Delete(Path.Combine(_platformInfo.GetRootFolder(), "UserDataDir.txt"));
      }
      catch
      {

      }
    }

    /// <summary>
    /// Missing UserDataDir.txt throws from ReadAllText, and blank content throws
    /// ChatClientException.
    /// </summary>
    private string GetUserDataDirectory()
    {
      string ffn = Path.Combine(_platformInfo.GetRootFolder(), "UserDataDir.txt");
      string s = File.ReadAllText(ffn);
      if (string.IsNullOrWhiteSpace(s))
      {
        throw new ChatClientException("App 内部错误");
      }
      return s;
    }

    public void SaveCurrentUserDataDirectory(string s)
    {
      string ffn = Path.Combine(_platformInfo.GetRootFolder(), "UserDataDir.txt");
      File.WriteAllText(ffn, s);
    }

    public void SaveLogin(string username, string password)
    {
      // originalOnly true keeps any remark name out of the saved display name.
      SaveLogin(username, password, Uid, GetUserDisplayName(Uid, -1, true));
    }

    public void SaveLogin(string mobilenumorusername, string pwd, long uid, string displayname = null)
    {
      // Written as version "1" JSON to login.data in the current data directory, which is created
      // if needed.
      string s = JsonConvert.SerializeObject(new LoginInfo() { Version = "1", DisplayName = displayname, Password = pwd, UserName = mobilenumorusername, Uid = uid });
      var fpath = Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory);
      Directory.CreateDirectory(fpath);
      File.WriteAllText(Path.Combine(fpath, "login.data"), s);
    }

    public void LoadLogin(out string username, out string pwd, out string displayname, out long uid)
    {
      // Throws when login.data is missing. It is read from the same folder SaveLogin writes to.
      var data = File.ReadAllText(Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory, "login.data"));
      var o = JsonConvert.DeserializeObject<LoginInfo>(data);
      username = o.UserName;
      pwd = o.Password;
      displayname = o.DisplayName;
      uid = o.Uid;
    }

    public bool IsLoginExist()
    {
      try
      {
        // A null CurrentUserDataDirectory makes Path.Combine throw, and that gives false.
        return File.Exists(Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory, "login.data"));
      }
      catch (Exception)
      {
        return false;
      }
    }

    public void DeleteLogin()
    {
      try
      {
        File.Delete(Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory, "login.data"));
      }
      catch
      {

      }
    }

    public void SetDeviceToken(Interfaces.Platform p, string s, string provider = null)
    {
      // The server is updated only while a session key exists. The token is saved locally either
      // way.
      if (_chatClient.SessionKey != null)
      {
        WebApis.UpdatePushInfo(_chatClient.DeviceID, provider, s, p, _chatClient.Uid, _chatClient.SessionKey);
      }
      // dt.txt sits directly under UD and not in a per-login folder, so it outlives
      // CleanUserDataDirectory.
      var fn = Path.Combine(_platformInfo.GetRootFolder(), "UD", "dt.txt");
      Directory.CreateDirectory(Path.Combine(_platformInfo.GetRootFolder(), "UD"));
      var pushinfo = new DevicePushInfo() { Platform = p, Provider = provider, DeviceToken = s };
      try
      {
        var json = JsonConvert.SerializeObject(pushinfo);
        File.WriteAllText(fn, json);
      }
      catch
      {
        // On Android a failed write also deletes the file, so an old token is not read back.
        if (p == Interfaces.Platform.Android)
        {
          try
          {
            File.Delete(fn);
          }
          catch
          {

          }
        }
      }
    }

    public DevicePushInfo GetDeviceToken()
    {
      // Null when dt.txt is missing or cannot be read or parsed.
      DevicePushInfo result = null;
      var fn = Path.Combine(_platformInfo.GetRootFolder(), "UD", "dt.txt");
      try
      {
        if (File.Exists(fn))
        {
          result = JsonConvert.DeserializeObject<DevicePushInfo>(File.ReadAllText(fn));
        }
      }
      catch (Exception)
      {
      }

      return result;
    }

    public void SetHighlight(long uiUid, int user, bool highlight)
    {
      HomePageItem i = MyHomePage.SetHighlight(uiUid, user, highlight);
      // The session prompt count is worked out again from the whole home page after the highlight
      // changes.
      var unread = MyHomePage.GetTotalUnread();
      SetPromtNumber(PromptsCatalog.Sessions, unread);
      FireEvent(ViewModelEventType.HomePageItem, i);
    }

    public static SQLiteChatMessage GenerateTimestampMessage(long fileTimeUtc)
    {
      // The prompt is the home page short time text for the given UTC file time.
      string timeString = CommonFunctions.GetHomePageShortTimeString(DateTime.FromFileTimeUtc(fileTimeUtc));

      return new SQLiteChatMessage()
      {
        Type = MessageTypes.SystemNotification,
        Content = JsonConvert.SerializeObject(new SystemNotificationMessage() { Prompt = timeString }),
        TimeStamp = fileTimeUtc,
        InstanceReceiveTime = fileTimeUtc - 1
      };
    }

    private SQLiteChatMessage GetLastMessage(long id, byte type)
    {
      try
      {
        // First throws InvalidOperationException when the session has no messages, and that gives
        // null.
        var item = _sqliteConnection.Table<SQLiteChatMessage>().Where(x => x.SessionType == type && x.SessionID == id).OrderByDescending(x => x.TimeStamp).First();
        return item;
      }
      catch (InvalidOperationException)
      {
        return null;
      }
      catch (SQLiteException)
      {
        return null;
      }
    }

    private void UpdateHomeItemForDraft(Draft draft)
    {
      // An empty draft puts back the normal preview. A non-empty one shows the draft text instead.
      if (string.IsNullOrWhiteSpace(draft.Message))
      {
        var item = MyHomePage.GetHomePageItem(draft.SessionId, draft.SessionType, out ObjectID o);
        if (item == null)
        {
          // No home page item means there is nothing to restore, and no event is raised.
          return;
        }
        var lm = GetLastMessage(draft.SessionId, draft.SessionType);
        if (lm != null)
        {
          var self = lm.SenderID == Uid;
          item.Content = MyHomePage.GetContentFromMessage(lm);
          // Preview priority: 500 for the user's own last message, 1000 for others' messages or an
          // announcement, 2000 for a draft.
          item.ContentPriority = (short)(self ? 500 : 1000);
        }
        else
        {
          var za = GetAnnouncementByChatId(draft.SessionId);
          if (za != null)
          {
            // Announcements that require confirmation show a fixed notice in place of their
            // content.
            item.Content = za.RequiresConfirmation ? "(因知会要求反馈,预览已隐藏)" : za.Content;
          }
          else
          {
            item.Content = String.Empty;
          }
          item.ContentPriority = 1000;
        }
        MyHomePage.SaveHomePageItem(item);
      }
      else
      {
        var item = MyHomePage.GetHomePageItem(draft.SessionId, draft.SessionType, out ObjectID o);
        if (item == null)
        {
          // A draft in a session with no home page item creates one from a stub message holding
          // just the session keys.
          item = MyHomePage.NewHomePageItem(new SQLiteChatMessage() { SessionID = draft.SessionId, SessionType = draft.SessionType });
        }

        if (draft.CompositedType == (byte)CompositedMessageType.PlainTextWithAt)
        {
          // At-mentions are stored as JSON and expanded to display text for the preview.
          var m = JsonConvert.DeserializeObject<MessagePlainTextWithAt>(draft.Message);
          var h = MyHomePage.ExpandAtMessage(m);
          item.Content = "草稿:" + h;
        }
        else
        {
          item.Content = "草稿:" + draft.Message;
        }
        item.ContentPriority = 2000;
        item.UpdateTime = DateTime.Now.ToFileTimeUtc();
        MyHomePage.SaveHomePageItem(item);
      }
      FireEvent(ViewModelEventType.HomePageItem, null);
    }

    private void DeleteDraft(Draft draft)
    {
      try
      {
        // Deletes by session id and type. Any failure, here or in the home page update, is
        // swallowed.
        _sqliteConnection.Delete<Draft>(x => x.SessionId == draft.SessionId && x.SessionType == draft.SessionType);
        UpdateHomeItemForDraft(draft);
      }
      catch
      {

      }
    }

    private void SaveDraft(Draft draft)
    {
      //InsertUpdateNewOrExisting
      //http://sqlite-net.wikia.com/wiki/Basic_Usage#Insert_New_Or_Update_Existing
      try
      {
        // InsertOrReplace keeps one draft per key. The home page is updated only after the write
        // succeeds.
        _sqliteConnection.InsertOrReplace(draft);
        UpdateHomeItemForDraft(draft);
      }
      catch
      {

      }
    }

    public void SaveDraft(long id, UidType type, string message, CompositedMessageType compositedtype = CompositedMessageType.UnSpecified)
    {
      // For example, stored "hi" with new message "" deletes the draft, both blank does nothing,
      // and the same text again does nothing. Only the text is compared, so a change of
      // compositedtype alone is not saved.
      var m = LoadDraft(id, type, out CompositedMessageType t);
      if (string.IsNullOrWhiteSpace(message))
      {
        if (string.IsNullOrWhiteSpace(m))
        {
          return;
        }
        else
        {
          DeleteDraft(new Draft() { SessionId = id, SessionType = (byte)type });
          return;
        }
      }
      if (m == message)
      {
        return;
      }
      SaveDraft(new Draft() { SessionId = id, SessionType = (byte)type, Message = message, CompositedType = (byte)(compositedtype) });
    }

    public void MessageRead(long instanceid)
    {
      lock (MessageReadList)
      {
        // Ids are gathered under the lock. Each Post starts a send that drains everything gathered
        // so far.
        MessageReadList.Add(instanceid);
      }
      MessageReadTaskQueue.Post(instanceid);
    }

    async Task SendMessageReadStatus(long obj)
    {
      // The 500 ms wait lets reads that arrive close together go in one request. A later send that
      // finds the list already drained returns at once.
      await Task.Delay(500);
      string readIds = null;
      lock (MessageReadList)
      {
        if (MessageReadList.Count == 0)
        {
          return;
        }
        // Ids are joined with semicolons, for example "11;12;13".
        readIds = String.Join(";", MessageReadList);
        MessageReadList.Clear();
      }
      // Up to 300 attempts until the server returns 0. The wait grows by 3 s each time: 0, 3 s, 6
      // s and so on.
      for (int i = 0; i < 300; i++)
      {
        if (WebApis.SendReadStatus(readIds, Uid, _chatClient.SessionKey) == 0)
        {
          break;
        }
        await Task.Delay(3000 * i);
      }
    }

    public void DeleteLocalSession(long id, byte sessintype)
    {
      // Messages are deleted before the home page entry is cleaned and saved, and the events
      // bracket these steps.
      _sqliteConnection.Table<SQLiteChatMessage>().Delete(x => x.SessionID == id && x.SessionType == (byte)sessintype);
      var i = new ObjectID() { Uid = id, UidType = (int)sessintype };
      FireEvent(ViewModelEventType.MessageDeleted, i);
      MyHomePage.CleanSession(id, sessintype);
      MyHomePage.Save();
      FireEvent(ViewModelEventType.HomePageItem, null);
    }

    public void RemarkNameChangedForHomePage(long id, byte sessintype)
    {
      MyHomePage.RemarkNameChanged(id, sessintype);
      MyHomePage.Save();
      FireEvent(ViewModelEventType.HomePageItem, null);
      FireEvent(ViewModelEventType.ContactUpdate, null);
    }

    [Obsolete]
    public bool HasLoggedIn()
    {
      try
      {
        // Any exception, such as a missing client, gives false.
        return _chatClient.IsSocketConnected() && Uid > 0;
      }
      catch
      {
        return false;
      }
    }

    public SendingQueue GetSendingMessage(long clientTrackID)
    {
      // Looks up by primary key and gives null when there is no such row.
      return _sqliteConnection.Find<SendingQueue>(clientTrackID);

    }

    public async Task<bool> ChangeAccountPassword(string currentPassword, string newPassword)
    {
      try
      {
        // True only when the server reports success. Any exception gives false.
        var s = await this.AccessPointClient.User.ChangePassword(new APIChangeAccountPassword() { OldPassword = currentPassword, NewPassword = newPassword }).ConfigureAwait(false);
        return s.Success;
      }
      catch
      {
        return false;
      }
    }
    public ZhihuiInfo GetAnnouncementById(long id)
    {
      return _sqliteConnection.Find<ZhihuiInfo>(id);
    }

    public ZhihuiInfo GetAnnouncementByChatId(long sessionId)
    {
      // The announcement is found through its group, so it gives null when the group is not
      // cached.
      var c = _sqliteConnection.Find<ChatGroupInfo>(x => x.GID == sessionId);
      if (c != null)
      {
        return _sqliteConnection.Find<ZhihuiInfo>(x => x.ChatId == c.GID);
      }
      return null;

    }
  }
}

/*
 * Keeps the signed-in user's local SQLite cache (messages, outgoing queue rows, schools, contacts,
 * friend requests, prompt counters, user and group profiles) in step with the server and drives
 * the chat connection. Outgoing text goes through PreparePostMessage, which stores a Sending row
 * under a unique InstanceReceiveTime key, and then PostMessageAsync, which records a SendingQueue
 * row, updates the home page and queues the send. Incoming system notifications are handled by
 * UpdateUserStatus and AddFriendsRequest; these refresh caches, may rewrite the message's Content,
 * and return true when the UI should be told. Connect and ReConnect post commands to
 * ConnectionQueue and block on a ManualResetEvent until the command's FinishCallBack reports null
 * or an exception, then turn failures into Status values. UI listeners learn of changes only
 * through FireEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellanex.ChatClient.VM;
using Bellanex.Chat.Common;
using Bellanex.Chat.Common.Protocol;
using System.Security.Cryptography;
using Bellanex.Events;
using System.Threading.Tasks;
using System.Diagnostics;
using AccessPoint.API.Models;
using Newtonsoft.Json;
using Bellanex.Interfaces;
using System.Text;
using Bellanex.Utilities;
using SQLite;
using NLog;
using Bellanex.BackgroundRunner;
using Bellanex.AccessPoint.WebAPI;
using System.Threading.Tasks.Dataflow;
using Bellanex.ChatClient.Database;
using Bellanex.WebAPIClient;
using Newtonsoft.Json.Linq;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient: IDisposable, IDYHCredentialProvider
    {
        // 重新载入，允许更改登录用户
        public void LoadUid()
        {
            // Only uid is used afterwards; the password, email and phone read by LoadLogin are
            // discarded here.
            String pwd, email, phone;
            long uid;
            LoadLogin(out pwd, out email, out phone, out uid);
            // Both the client and the home page must hold the new uid, so that switching login
            // user takes effect in both places.
            this._Uid = uid;
            this.MyHomePage.MyUid = uid;
        }

        /// <summary>
        /// Builds an outgoing message and persists it before any network work. The same file time
        /// goes into InstanceReceiveTime, TimeStamp and ClientTrackID. Only InstanceReceiveTime may
        /// later be bumped to avoid key collisions, so ClientTrackID keeps the original value that
        /// GetMessageByClientId and the queue row use. SessionID and SessionType copy the receiver,
        /// which files the message under the conversation with that receiver.
        /// </summary>
        public VM.SQLiteChatMessage PreparePostMessage(string content, long receiveruid, UidType ridtype = UidType.User, CompositedMessageType compositedtype = CompositedMessageType.PlainText)
        {
            // Length counts UTF-16 chars, so 30000 is accepted and 30001 throws ContentTooLong; a
            // null content fails here with a NullReferenceException.
            if (content.Length > 30000)
            {
                // 消息长度超过界限
                throw new ChatClientException((int)ChatClientError.ContentTooLong, "消息长度需要小于3万个字符");
            }
            // A file time counts 100-nanosecond ticks, so two calls in the same tick give the same
            // value; the loop below handles that.
            long now = DateTime.UtcNow.ToFileTime();

            SQLiteChatMessage m = new VM.SQLiteChatMessage()
            {
                Content = content,
                InstanceReceiveTime = now,
                CompositedContent = (byte)compositedtype,
                ReceiverID = receiveruid,
                ReceiverType = (byte)ridtype,
                SenderID = this.Uid,
                SenderType = (byte)global::AccessPoint.API.Models.ReceiverType.User,
                TimeStamp = now,
                Status = (byte)MessageStatus.Sending,
                Type = (byte)MessageContentType.TextMessage,
                ClientTrackID = now,
                SessionID = receiveruid,
                SessionType = (byte)ridtype
            };

            // 确保唯一，如果发生冲突，改变时间
            while (true)
            {
                // InstanceReceiveTime is the row's primary key, since Find looks rows up by it.
                // Example: if a row already exists at T, the new message moves to T+1 and is
                // checked again until a free key is found.
                if (this._sqliteConnection.Find<VM.SQLiteChatMessage>(m.InstanceReceiveTime) != null)
                {
                    m.InstanceReceiveTime = m.InstanceReceiveTime + 1;
                    continue;
                }
                // The row can still appear between Find and Insert, for example from a concurrent
                // call, so the insert itself is guarded as well.
                try
                {
                    this._sqliteConnection.Insert(m);
                    break;
                }
                catch (Exception ex)
                {
                    // If no row holds this key, the insert failed for another reason and the error
                    // is rethrown; otherwise it was a key clash, so the key is bumped and the loop
                    // retries.
                    if (this._sqliteConnection.Find<VM.SQLiteChatMessage>(m.InstanceReceiveTime) == null)
                    {
                        throw;
                    }
                    m.InstanceReceiveTime = m.InstanceReceiveTime + 1;
                }
            }
            // The returned object carries the key that was actually stored, which callers need for
            // later updates or deletes.
            return m;
        }
        /// <summary>
        /// Returns at once; all work runs on the thread pool. The SendingQueue row links back to
        /// the message through ClientTrackID and carries routeby, filestatus and videocover (as
        /// ExtraInfo), which the plain message row does not hold.
        /// </summary>
        public void PostMessageAsync(VM.SQLiteChatMessage m, Int64 routeby = 0, byte filestatus = 0, string videocover = null)
        {
            Task.Run(() =>
            {
                VM.SendingQueue s = new SendingQueue
                {
                    Content = m.Content,
                    ReceiverID = m.ReceiverID,
                    ReceiverType = m.ReceiverType,
                    Routeby = routeby,
                    CompositedType = m.CompositedContent,
                    ClientTrackID = m.ClientTrackID,
                    FileStatus = filestatus,
                    ExtraInfo = videocover
                };

                // The queue row is written to the database before it is handed to
                // PostToSendingQueue, so a stored record of the pending send exists.
                this._sqliteConnection.Insert(s);
                String content = MyHomePage.GetContentFromMessage(m);
                // The home page entry for the conversation shows this message as its latest
                // content. It is then given priority 500 and saved before listeners are notified.
                this.MyHomePage.OnNewMessage(m.ReceiverID, m.ReceiverType, content, m, false);
                MyHomePage.SetHomePageItemContentPriority(m.ReceiverID, m.ReceiverType, 500);
                this.MyHomePage.Save();

                // 加入发送队列
                this.PostToSendingQueue(s);

                // Listeners refresh the home page only after the database and queue have been
                // updated.
                this.FireEvent(ViewModelEventType.HomePageItem, null);
            });
        }

        /// <summary>
        /// Dispatches a system notification by SubType and returns true only when the UI must be
        /// told about a rewritten message, which happens only for MemberRemovedFromGroup. Several
        /// branches block on async work with Wait(). UpdateSchoolListStatus is called without
        /// awaiting its task, so those branches return while the refresh may still run.
        /// </summary>
        private bool UpdateUserStatus(SystemNotificationMessage sysmsg, VM.SQLiteChatMessage sqLiteChatMessage)
        {
            switch (sysmsg.SubType)
            {
                case MessageTypes.SystemNotificationSubTypes.UserInfoUpdated:
                    // For this subtype the sender is the user whose info changed, and the
                    // message's InstanceReceiveTime is passed on as the request time.
                    var x = sqLiteChatMessage.SenderID;
                    var instanceTime = sqLiteChatMessage.InstanceReceiveTime;
                    MessageTypes.ContactUpdateInfo_V1 contactInfoUpdate;
                    // The parser may return other types; only a ContactUpdateInfo_V1 result is
                    // acted on, and any other result is ignored.
                    var parsed =  MessageTypes.MessageParser.ContactUpdateInfo.Parse(sysmsg.Prompt);
                    if((contactInfoUpdate = (parsed as MessageTypes.ContactUpdateInfo_V1)) != null)
                    {
                        switch(contactInfoUpdate.Reason)
                        {
                            case MessageTypes.ContactUpdateReasons.AddUserFriend:
                                AddUserProfileToContacts(x, instanceTime).Wait();
                                break;
                            case MessageTypes.ContactUpdateReasons.DeleteUserFriend:
                                UpdateUserProfileForContact(x, instanceTime, true).Wait();
                                break;
                            case MessageTypes.ContactUpdateReasons.DisplayInfoChanged:
                                UpdateUserProfileForContact(x, instanceTime, false).Wait();
                                break;
                        }
                    }
                    
                    // Contact changes are handled silently, so nothing is reported to the UI.
                    return false;
                case MessageTypes.SystemNotificationSubTypes.SchoolListUpdated:
                    UpdateSchoolListStatus(sqLiteChatMessage.InstanceReceiveTime);
                    return false;
                case MessageTypes.SystemNotificationSubTypes.FriendListUpdated:
                    UpdateUserFigureList();
                    return false;
                case MessageTypes.SystemNotificationSubTypes.UserMuteStateChanged:
                    long uidmute;
                    // The prompt carries the user's id as decimal text; a non-numeric prompt is
                    // ignored. The update runs on the thread pool so notification handling does
                    // not wait for it.
                    if (long.TryParse(sysmsg.Prompt, out uidmute))
                    {
                        Task.Run(() =>
                        {
                            UpdateMuteStatus(uidmute);
                        });
                    }
                    return false;
                case MessageTypes.SystemNotificationSubTypes.GroupMemberListUpdated:
                    long gid;
                    if (long.TryParse(sysmsg.Prompt, out gid))
                    {
                        // The group id comes from the prompt; the message's receive time serves as
                        // the request time for the member-list refresh.
                        UpdateChatMemberList(gid, sqLiteChatMessage.InstanceReceiveTime);
                    }
                    return false;
                case MessageTypes.SystemNotificationSubTypes.GroupMuteStateChanged:
                    long gidmute;
                    if (long.TryParse(sysmsg.Prompt, out gidmute))
                    {
                        Task.Run(() =>
                        {
                            // The first argument is 0 and the second is the group id, which
                            // selects the group case of UpdateMuteStatus.
                            UpdateMuteStatus(0, gidmute);
                        });
                    }
                    return false;
                case MessageTypes.SystemNotificationSubTypes.GroupRemoved:
                    // No local work is done for this subtype.
                    return false;
                case MessageTypes.SystemNotificationSubTypes.MemberRemovedFromGroup:
                    // The prompt is a JSON snapshot of the group. Here SenderID is the group's id,
                    // as the local group lookup below shows. Only a snapshot with Version 1 is
                    // saved.
                    APIGroupInfoSnapshot snapshot = JsonConvert.DeserializeObject<APIGroupInfoSnapshot>(sysmsg.Prompt);
                    if(snapshot.Version == 1)
                    {
                        SaveChatGroupInfoForRemovedGroup(sqLiteChatMessage.SenderID, snapshot, sqLiteChatMessage.InstanceReceiveTime);
                    }
                    var groupinfo = GetChatGroupInfoFromLocalCache(sqLiteChatMessage.SenderID); 
                    // A group counts as a class when its School_Class_ID is above 0. A missing
                    // group or a null id falls back to the group-chat wording.
                    var isClass = groupinfo == null ? false : (groupinfo.School_Class_ID ?? 0) > 0;

                    // If the snapshot's InitialID is this user, the user left on their own;
                    // otherwise an administrator removed them. The wording is chosen accordingly.
                    if (snapshot.InitialID == Uid)
                    {
                        sysmsg.Prompt = isClass ? "您已退出班级" : "您已退出群聊";
                    }
                    else
                    {
                        sysmsg.Prompt = isClass ? "您已被管理员移出班级" : "您已被管理员移出群聊";
                    }
                    // The rewritten notification is serialized back into Content, so the stored
                    // and displayed message shows the new text instead of the raw JSON snapshot.
                    sqLiteChatMessage.Content = JsonConvert.SerializeObject(sysmsg);

                    return true; // notify UI
                case MessageTypes.SystemNotificationSubTypes.GroupExited:
                    // Leaving a group also changes the school list, so the same timestamp-guarded
                    // refresh runs.
                    UpdateSchoolListStatus(sqLiteChatMessage.InstanceReceiveTime);
                    return false;
                case MessageTypes.SystemNotificationSubTypes.UserProfileUpdated:
                    // The cached profile is refreshed before the event fires, so listeners read
                    // the new data.
                    UpdateMyProfileCache().Wait();
                    FireEvent(ViewModelEventType.MyProfileUpdated, null);
                    return false;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Refreshes the cached school list only when the notification is newer than the last
        /// refresh. Example: if Schools holds 100, a request time of 150 refreshes and 90 returns
        /// early. The DatabaseProperties row is keyed by the database user version; if that row is
        /// missing, nothing happens.
        /// </summary>
        public async Task UpdateSchoolListStatus(long requestTime)
        {
            var databaseInfo = this._sqliteConnection.Find<DatabaseProperties>(this._sqliteConnection.GetUserVersion());
            if (databaseInfo == null || databaseInfo.Schools >= requestTime)
            {
                // local database has newer or equal update time
                return;
            }
            // The list fetch is synchronous; only the avatar lookups below are awaited.
            var schools = WebApis.GetSchoolList(this._chatClient.Uid, this._chatClient.SessionKey);
            if (schools != null && schools.Count > 0)
            {
                var l = schools.Select(x => VM.School.FromWebResponse(x)).ToList();
                // Avatars are fetched one school at a time. A failed or unsuccessful lookup leaves
                // that school's avatar unchanged and does not stop the loop.
                foreach(var s in l)
                {
                    try
                    {
                        var r = await this.AccessPointClient.School.GetSchoolInfoAsync(s.SchooldID).ConfigureAwait(false);
                        if (r.Success)
                        {
                            s.Avatar = r.Result?.Avatar;
                        }
                    }
                    catch
                    {

                    }
                }
                // Runs only for a non-empty list, so an empty reply from the server keeps the old
                // cache and the old timestamp.
                SetSchoolsList(l);
                this.FireEvent(ViewModelEventType.SchoolListUpdate, l);
                // Stamping the current time makes later notifications with older request times
                // return early.
                databaseInfo.Schools = DateTime.Now.ToFileTimeUtc();
                this._sqliteConnection.Update(databaseInfo);
            }
        }
        /// <summary>
        /// Replaces the whole table. InsertAll is called with runInTransaction false, so rows go in
        /// one by one, and the table is briefly empty between the delete and the inserts.
        /// </summary>
        public void SetSchoolsList(List<VM.School> l)
        {
            this._sqliteConnection.DeleteAll<VM.School>();
            this._sqliteConnection.InsertAll(l, false);

        }
        /// <summary>
        /// 添加学校信息 当函数发生异常时不抛出 而是直接忽略并且输入log
        /// </summary>
        public void AddSchoolInfoNoexception(School sc)
        {
            // Failures, such as a duplicate key, are logged with the message and stack trace
            // instead of being thrown.
            try
            {
                _sqliteConnection.Insert(sc);
            }catch(Exception e)
            {
                Logger.Error("Exception :" + e.Message+", "+e.StackTrace);
            }
        }
        public List<VM.School> GetSchoolsList()
        {
            return this._sqliteConnection.Table<VM.School>().ToList();
        }
        public School GetSchool(long schoolid)
        {
            return this._sqliteConnection.Find<School>(schoolid);
        }

        /// <summary>
        /// Same timestamp rule as UpdateSchoolListStatus, but synchronous, and any exception is
        /// swallowed. On a non-empty reply it replaces the contact list and upserts each friend's
        /// UserInfo, then stamps Contacts and fires ContactUpdate with the new list. An empty reply
        /// leaves the cache untouched.
        /// </summary>
        public void UpdateContactsListStatus(long requestTime)
        {
            var databaseInfo = this._sqliteConnection.Find<DatabaseProperties>(this._sqliteConnection.GetUserVersion());
            if (databaseInfo == null || databaseInfo.Contacts >= requestTime)
            {
                // local database has newer or equal update time
                return;
            }
            // 获得通讯录
            try
            {
                var friends = WebApis.GetFriends(this._chatClient.Uid, this._chatClient.SessionKey);
                if (friends != null && friends.Count > 0)
                {
                    var l = friends.Select(x => VM.ContactItem.FromWebResponse(x)).ToList();
                    this.SetContactsList(l);
                    foreach (var friend in friends)
                    {
                        var user = VM.UserInfo.FromWebResponse(friend);
                        user.RouteBy = -1;
                        this._sqliteConnection.InsertOrReplace(user);
                    }
                    databaseInfo.Contacts = DateTime.Now.ToFileTimeUtc();
                    this._sqliteConnection.Update(databaseInfo);
                    this.FireEvent(ViewModelEventType.ContactUpdate, l);
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Clears a conversation's unread score. Listeners are told only if that changed anything.
        /// When a session key is present, the server is then told on the thread pool, and the home
        /// page event fires again after the badge has been recomputed.
        /// </summary>
        public void SessionBeenRead(long id, VM.HomeItemType ty,Action<long> NewBadgeNumCB=null)
        {
            bool needupdatebadge = MyHomePage.ClearHomePageItemScore(id, ty);
            if (needupdatebadge)
            {
                this.FireEvent(ViewModelEventType.HomePageItem, null);
                if (this._chatClient.SessionKey != null)
                {
                    Task.Run(() =>
                    {
                        //发送给服务器重新清零后剩余未读数
                        _UpdateBadge(id, (int)ty,NewBadgeNumCB);
                        this.FireEvent(ViewModelEventType.HomePageItem, null);
                    });
                }
            }
        }
        /// <summary>
        /// For Messages and ChatGroup items, it posts a BadgeNumberReset control notification
        /// addressed to the user's own uid. The id and type are joined by a space; for example, id
        /// 42 with type t gives the prompt "42 t". The badge is recomputed for every type.
        /// </summary>
        protected void _UpdateBadge(long typedID,int type, Action<long> NewBadgeNumCB = null)
        {
            if (type == (int)VM.HomeItemType.Messages || type == (int)VM.HomeItemType.ChatGroup)
            {
                SystemNotificationMessage notify = new SystemNotificationMessage()
                {
                    Prompt = string.Format("{0} {1}",typedID,type),
                    Type = MessageTypes.SystemNotificationTypes.ClientControl,
                    SubType = MessageTypes.SystemNotificationSubTypes.BadgeNumberReset
                };
                var notifymessage = new SendMessage
                {
                    ClientTrackID = DateTime.UtcNow.ToFileTime(),
                    Content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(notify)),
                    CompositedContent = 0,
                    ReceiverID = this.Uid,
                    RouteBy = 0,
                    Type = (byte)MessageContentType.UserToUserSystemNotification,
                    ReceiverType = (byte)ReceiverType.User
                };
                this._chatClient.PostMessage(notifymessage);
            }
            UpdateBadge(NewBadgeNumCB);
        }
        
        /// <summary>
        /// 封装调用服务器接口重置应用程序角标并且调用UI提供的更新角标接口，参数是角标数目
        /// </summary>
        public void UpdateBadge(Action<long> NewBadgeNumCB)
        {
            // The badge equals unread sessions plus pending friend requests; for example, 3 unread
            // and 2 requests give 5. The session count is stored as a prompt number first. The UI
            // callback runs before the server update, and the session key is read through a lambda
            // when WebApis asks for it.
            int unreadSessions = MyHomePage.GetTotalUnread();
            SetPromtNumber(VM.PromptsCatalog.Sessions, unreadSessions);
            int newfriendsreq = GetPromptNumber(VM.PromptsCatalog.AddFriendRequest);
            int TotalNum = unreadSessions + newfriendsreq;
            if (NewBadgeNumCB != null)
            {
                NewBadgeNumCB((long)TotalNum);
            }
            WebApis.UpdateBadgeNumber(TotalNum, this.Uid, () =>
            {
                return this._chatClient.SessionKey;
            });
        }

        /// <summary>
        /// Handles friend-request notifications. A new request is stored and counted and returns
        /// false. An acceptance rewrites the message text and returns true, whichever side
        /// accepted. Any other subtype returns false.
        /// </summary>
        private bool AddFriendsRequest(SystemNotificationMessage sysmsg, VM.SQLiteChatMessage sqLiteChatMessage)
        {
            switch (sysmsg.SubType)
            {
                case MessageTypes.SystemNotificationSubTypes.FriendVerificationRequestStart:
                    //只处理类型为User，用户发给用户的请求，忽略其他来源的系统通知。
                    if (sqLiteChatMessage.SenderType != (byte)global::AccessPoint.API.Models.ReceiverType.User)
                    {
                        return false;
                    }
                    // Status 1 is the value CleanupAddFriendsRequestList counts as unhandled, and
                    // RequestTime is the value it ages against.
                    var req = new VM.AddFriendsRequest()
                    {
                        Introduce = sysmsg.Prompt,
                        RequestTime = sqLiteChatMessage.TimeStamp,
                        Status = 1,
                        Uid = sqLiteChatMessage.SenderID,
                        InstanceReceiveTime = sqLiteChatMessage.InstanceReceiveTime,
                        PreviousInstanceTime = sqLiteChatMessage.PreviousMessage

                    };
                    InsertAddFriendsRequest(req);
                    // The count is taken after the insert and after requests over 30 days old have
                    // been expired, so the prompt number matches what the list shows.
                    var unhandledcount = this.CleanupAddFriendsRequestList();
                    SetPromtNumber(VM.PromptsCatalog.AddFriendRequest, unhandledcount);

                    FireEvent(ViewModelEventType.ContactUpdate, req);
                    return false;
                case MessageTypes.SystemNotificationSubTypes.FriendVerificationRequestAccepted:
                    {
                        // If this user is the sender, the acceptance was made by this account, and
                        // ReceiverID is the user who asked. Requests are stored under the
                        // requester's uid, which is why the lookup uses ReceiverID.
                        if (Uid == sqLiteChatMessage.SenderID)
                        {
                            //当前设备是发起方触发的请求已经被响应
                            var oldreq = this._sqliteConnection.Find<AddFriendsRequest>(sqLiteChatMessage.ReceiverID);
                            if (oldreq != null)
                            {
                                // Status 2 marks the request accepted. The requester's
                                // introduction is also written into the chat with them as a prompt
                                // message.
                                oldreq.Status = 2;
                                this.AddPrompToSession(oldreq);
                            }
                            else
                            {
                                // With no stored request, a record is built from the prompt, which
                                // must hold a decimal time; any other prompt makes long.Parse
                                // throw out of this method.
                                oldreq = new AddFriendsRequest()
                                {
                                    InstanceReceiveTime = long.Parse(sysmsg.Prompt),
                                    Status = 2,
                                    Uid = sqLiteChatMessage.ReceiverID,
                                };
                                oldreq.RequestTime = oldreq.InstanceReceiveTime;
                            }
                            InsertAddFriendsRequest(oldreq);
                            var user = GetUserInfoFromLocalCache(sqLiteChatMessage.ReceiverID);
                            sysmsg.Prompt = user == null ? "您已添加好友,现在可以聊天了" : "您已添加" + GetUserDisplayName(user.Uid, originalOnly: false) + "为好友,现在可以聊天了";
                            sqLiteChatMessage.Content = JsonConvert.SerializeObject(sysmsg);
                            // An accepted request is no longer counted as status 1, so the prompt
                            // number is recomputed.
                            var unhandled = this.CleanupAddFriendsRequestList();
                            SetPromtNumber(VM.PromptsCatalog.AddFriendRequest, unhandled);
                            FireEvent(ViewModelEventType.ContactUpdate, null);
                        }
                        else
                        {
                            //对方对我的好友请求已经被接受
                            var user = GetUserInfoFromLocalCache(sqLiteChatMessage.SenderID);
                            sysmsg.Prompt = user == null ? "对方已经接受了好友请求,现在可以聊天了" : GetUserDisplayName(user.Uid, originalOnly: false) + "已经接受了好友请求,现在可以聊天了";
                            sqLiteChatMessage.Content = JsonConvert.SerializeObject(sysmsg);
                        }

                        return true;
                    }
                default:
                    return false;
            }

        }
        /// <summary>
        /// Inserts the friend's introduction as a Promt-status message in the conversation with
        /// that user. It reuses the request's InstanceReceiveTime as the message key, so a clash
        /// with an existing row makes Insert fail, and that failure is swallowed.
        /// </summary>
        private void AddPrompToSession(AddFriendsRequest u)
        {
            try
            {
                var c = new VM.SQLiteChatMessage()
                {
                    Content = u.Introduce,
                    InstanceReceiveTime = u.InstanceReceiveTime,
                    CompositedContent = 0,
                    PreviousMessage = u.PreviousInstanceTime,
                    ReceiverID = _chatClient.Uid,
                    ReceiverType = (byte)ReceiverType.User,
                    SenderID = u.Uid,
                    SenderType = (byte)SenderType.User,
                    SessionID = u.Uid,
                    SessionType = (byte)ReceiverType.User,
                    TimeStamp = u.RequestTime,
                    Type = (byte)MessageContentType.TextMessage,
                    Status=(byte)MessageStatus.Promt
                };
                // A blank or whitespace-only introduction is replaced with default text.
                if (string.IsNullOrWhiteSpace(c.Content))
                {
                    c.Content = "请求添加您为好友";
                }

                _sqliteConnection.Insert(c);
            }
            catch (Exception ie)
            {
            }

        }

        /// <summary>
        /// Single path for raising NewEvent. For ConnectionChanged, it maps the chat client's
        /// status to Status and passes Status instead of arg; any client status not listed leaves
        /// Status unchanged. Exceptions from handlers are logged, not thrown, so a failing listener
        /// cannot break the caller.
        /// </summary>
        public void FireEvent(ViewModelEventType type, object arg)
        {
            try
            {
                if (type == ViewModelEventType.ConnectionChanged)
                {

                    switch (_chatClient.Status)
                    {
                        case ClientStatus.Connected:
                            this.Status = ViewModelClientStatus.Success;
                            break;
                        case ClientStatus.Connecting:
                            this.Status = ViewModelClientStatus.Connecting;
                            break;
                        case ClientStatus.NotConnected:
                            this.Status = ViewModelClientStatus.NotConnected;
                            break;
                        case ClientStatus.Receiving:
                            this.Status = ViewModelClientStatus.Receiving;
                            break;
                        case ClientStatus.Sending:
                            this.Status = ViewModelClientStatus.Sending;
                            break;
                    }
                    NewEvent?.Invoke(this, ViewModelEventType.ConnectionChanged, this.Status);
                }
                else if (type == ViewModelEventType.HomePageItem)
                {
                    NewEvent?.Invoke(this, ViewModelEventType.HomePageItem, arg);
                }
                else
                {
                    NewEvent?.Invoke(this, type, arg);
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex);
            }
        }

        /// <summary>
        /// Replaces all contacts, with the same non-transactional delete-then-insert as
        /// SetSchoolsList.
        /// </summary>
        public void SetContactsList(List<VM.ContactItem> l)
        {
            this._sqliteConnection.DeleteAll<VM.ContactItem>();
            this._sqliteConnection.InsertAll(l, false);
        }

        public int GetContactListCount()
        {
            return this._sqliteConnection.Table<ContactItem>().Count();
        }

        public bool IsUserInContactsList(long uid)
        {
            // ContactItem rows are keyed by uid; all three overloads check only whether that key
            // exists.
            return this._sqliteConnection.Find<ContactItem>(uid) != null;
        }
        public bool IsUserInContactsList(UserInfo user)
        {
            return this._sqliteConnection.Find<ContactItem>(user.Uid) != null;
        }
        public bool IsUserInContactsList(APIUserInfo user)
        {
            return this._sqliteConnection.Find<ContactItem>(user.Uid) != null;
        }
        public int GetPromptNumber(PromptsCatalog catalog)
        {
            // A catalog with no stored row reads as 0.
            var item = this._sqliteConnection.Find<PromptNum>((int)catalog);
            if (item != null)
            {
                return item.PromptNumber;
            }
            return 0;
        }

        public void SetPromtNumber(PromptsCatalog catalog, int num)
        {
            // One row per catalog; it is overwritten on each call.
            this._sqliteConnection.InsertOrReplace(new PromptNum() { Catalog = (int)catalog, PromptNumber = num });
        }

        public IEnumerable<AddFriendsRequest> GetAddFriendsRequestList(int num, int started = 0)
        {
            // Newest first by RequestTime, for paging. Example: num 20 and started 40 give the
            // 41st to 60th newest requests. The query runs when the result is enumerated.
            return this._sqliteConnection.Table<AddFriendsRequest>().OrderByDescending(x => x.RequestTime).Skip(started).Take(num);
        }

       
        /// <summary>
        /// Only status-1 requests are examined. A request whose RequestTime file time is more than
        /// 30 days old is set to status 3 and saved; the rest are counted. Example: a request 31
        /// days old is expired, while one 10 days old adds 1 to the result.
        /// </summary>
        public int CleanupAddFriendsRequestList()
        {
            var items = this._sqliteConnection.Table<AddFriendsRequest>().Where(x => x.Status == 1);
            int unhandlednum = 0;
            foreach (var item in items)
            {
                if ((DateTime.UtcNow - DateTime.FromFileTimeUtc(item.RequestTime)).TotalDays > 30)
                {
                    item.Status = 3;
                    this._sqliteConnection.Update(item);
                }
                else
                {
                    unhandlednum++;
                }
            }
            return unhandlednum;
        }
        public int InsertAddFriendsRequest(VM.AddFriendsRequest req)
        {
            // Replaces any request stored under the same key, so a repeated request from one user
            // keeps a single row.
            return this._sqliteConnection.InsertOrReplace(req);
        }

        public int GetAddFriendsRequestListCount()
        {
            return this._sqliteConnection.Table<AddFriendsRequest>().Count();
        }

        /// <summary>
        /// Reads the local cache first and falls back to the server, caching the server result. Any
        /// exception is swallowed, so callers get null on failure.
        /// </summary>
        public VM.UserInfo GetMyUserInfo()
        {
            UserInfo result = null;
            try
            {
                result = GetUserInfoFromLocalCache(Uid);
                if (result == null)
                {
                    var user = WebApis.GetMyUserInfo(this.Uid, _chatClient.SessionKey);
                    if (user != null)
                    {
                        result = VM.UserInfo.FromWebResponse(user);
                        this._sqliteConnection.InsertOrReplace(result);
                    }

                }
            }
            catch
            {

            }
            return result;
        }
        /// <summary>
        /// Uids with no cached row are skipped, so the result may be shorter than the input and is
        /// not index-aligned with it.
        /// </summary>
        public List<VM.UserInfo> GetUsersInfoFromLocalCache(List<long> uids)
        {
            List<UserInfo> result = new List<UserInfo>();
            foreach (var id in uids)
            {
                var item = GetUserInfoFromLocalCache(id);
                if (item != null)
                {
                    result.Add(item);
                }
            }
            return result;
        }
        public VM.UserInfo GetUserInfoFromLocalCache(long uid)
        {
            return this._sqliteConnection.Find<VM.UserInfo>(uid);
        }
        public VM.ChatGroupInfo GetChatGroupInfoFromLocalCache(long gid)
        {
            return this._sqliteConnection.Find<VM.ChatGroupInfo>(gid);

        }
        /// <summary>
        /// Every message of the session, newest first by TimeStamp.
        /// </summary>
        public List<VM.SQLiteChatMessage> GetSessionMessages(long uid, UidType type)
        {
            return this._sqliteConnection
                .Table<VM.SQLiteChatMessage>()
                .Where(x => x.SessionID == uid && x.SessionType == (byte)type)
                .OrderByDescending(x => x.TimeStamp).ToList();
        }
        /// <summary>
        /// 从起始位置获取消息队列
        /// </summary>
        public List<VM.SQLiteChatMessage> GetSessionMessages(long uid, UidType uidType, int start, int count)
        {
            // Same order as the overload above. For example, start 0 and count 20 return the
            // twenty newest messages, and start 20 returns the next twenty.
            return this._sqliteConnection
                .Table<VM.SQLiteChatMessage>()
                .Where(x => x.SessionID == uid && x.SessionType == (byte)uidType)
                .OrderByDescending(x => x.TimeStamp).Skip(start).Take(count).ToList();
        }

        public int DeleteSessionMessage(VM.SQLiteChatMessage message)
        {
            // Deletes by key alone; only the message's InstanceReceiveTime is read.
            return this._sqliteConnection.Delete<VM.SQLiteChatMessage>(x => x.InstanceReceiveTime == message.InstanceReceiveTime);
        }
        public int DeleteSessionMessage(long sessionId, UidType sessionType, long instanceReceiveTime)
        {
            // All three values must match; the result is the number of rows deleted, which is 0
            // when nothing matched.
            return this._sqliteConnection.Table<VM.SQLiteChatMessage>().Delete(x => x.SessionID == sessionId && x.SessionType == (byte)sessionType && x.InstanceReceiveTime == instanceReceiveTime);
        }
        public SQLiteChatMessage GetMessageByClientId(long id)
        {
            // Returns the first message with this track id, or null when none exists.
            return this._sqliteConnection.Table<VM.SQLiteChatMessage>().FirstOrDefault(x => x.ClientTrackID == id);
        }
        /// <summary>
        /// Blocks the caller until the queued Reconnect command reports through FinishCallBack. A
        /// LoginVerifyFailed error deletes the saved login; any other error stores its message in
        /// StatusMessage. Either way Error fires and the exception is rethrown. Unlike Connect, it
        /// does not touch CumulativeConnectFail.
        /// </summary>
        public void ReConnect(bool force = false)
        {
            System.Threading.ManualResetEvent finishevent = new System.Threading.ManualResetEvent(false);
            Exception ex = null;
            // The callback stores the exception, or null on success, in the local variable before
            // releasing the wait, so ex is set once WaitOne returns.
            this.ConnectionQueue.Post(new ConnectionCommand { Cmd = ConnectionCommandType.Reconnect, Force = force, FinishCallBack = e => { ex = e; finishevent.Set(); } });
            finishevent.WaitOne();
            finishevent.Dispose();
            //假如登录验证失败，是表示密码失效，本地自动登录认证需要删除，需要重新验证
            {
                if (ex != null)
                {
                    // 抛出异常
                    if (ex is ChatClientException)
                    {
                        var chatclientexception = ex as ChatClientException;
                        if (chatclientexception.HResult == (int)ChatClientError.LoginVerifyFailed)
                        {
                            this.Status = ViewModelClientStatus.LoginFailed;
                            this.DeleteLogin();
                        }
                        else
                        {
                            this.StatusMessage = chatclientexception.Message;
                            this.Status = ViewModelClientStatus.LoginFailedWithMessage;
                        }
                    }
                    else if (ex is Exception)
                    {
                        Exception e = ex;
                        this.StatusMessage = e.Message;
                        this.Status = ViewModelClientStatus.LoginFailedWithMessage;
                    }
                    this.FireEvent(ViewModelEventType.Error, null);
                    throw ex;
                }

            }
        }
        public void CheckConnection()
        {
            // Does not wait; the EnsureConnected command runs whenever the queue reaches it.
            this.ConnectionQueue.Post(new ConnectionCommand { Cmd = ConnectionCommandType.EnsureConnected });
        }

        /// <summary>
        /// A null client or a closed socket leads to an unforced reconnect with no callback, so
        /// failures are only logged. A live socket resets the failure counter and checks the
        /// connection.
        /// </summary>
        public async Task _EnsureConnected()
        {
            if(this._chatClient?.IsSocketConnected() != true)
            {
                await this._ReConnect(new ConnectionCommand { Cmd = ConnectionCommandType.Reconnect, Force = false});
            }
            else
            {
                this.CumulativeConnectFail = 0;
                await this._chatClient.CheckConnetion(1);
            }

        }

        public void Disconnect()
        {
            // Queued like the other commands, so it runs in order with any pending connects.
            this.ConnectionQueue.Post(new ConnectionCommand { Cmd = ConnectionCommandType.Disconnect });
        }

        /// <summary>
        /// The command argument is not read; _ReConnect passes null. LastConnectTime is reset to 0
        /// after the socket is closed.
        /// </summary>
        private void _Disconnect(ConnectionCommand a)
        {
            Logger.Info("Start _Disconnect");
            this._chatClient.Disconnect();
            this.LastConnectTime = 0;
            Logger.Info("End _Disconnect");
        }

        /// <summary>
        /// Queues a reconnect with no callback, so nobody waits for or sees its result.
        /// </summary>
        private void _BeginReConnect(bool force = false)
        {
            this.ConnectionQueue.Post(new ConnectionCommand { Cmd = ConnectionCommandType.Reconnect, Force = force});
        }
        /// <summary>
        /// Force closes the socket first and resets the failure counter. A closed socket is
        /// reopened through _Connect, which receives the caller's callback. A live socket gets a
        /// heartbeat, and the callback reports success at once. A connect error is logged, rethrown
        /// to the outer catch, logged again there, and passed to the callback.
        /// </summary>
        private async Task _ReConnect(ConnectionCommand cmd)
        {
            Logger.Info("Start _ReConnect");
            try
            {
                if (cmd.Force)
                {
                    this._Disconnect(null);
                    this.CumulativeConnectFail = 0;
                }
                if (!this._chatClient.IsSocketConnected())
                {
                    try
                    {
                        CumulativeConnectFail = 0;
                        await this._Connect(new ConnectionCommand { Cmd = ConnectionCommandType.Connect, FinishCallBack = cmd.FinishCallBack}).ConfigureAwait(false);
                        CumulativeConnectFail = 0;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "CheckConnection() failed with exception.");
                        throw;
                    }
                }
                else
                {
                    this._chatClient.SendHeartBeat();
                    cmd.FinishCallBack?.Invoke(null);
                }
                Logger.Debug("End _ReConnect");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Reconnect() failed with exception.");
                cmd.FinishCallBack?.Invoke(ex);
            }
        }

        /// <summary>
        /// Before touching the network, it fails fast when no saved login exists, deleting it and
        /// throwing. It refreshes the data directory and then blocks like ReConnect on a queued
        /// Connect command. Only a ChatClientException increases CumulativeConnectFail.
        /// </summary>
        public void Connect()
        {
            //判断登录过期则抛出异常
            if (!IsLoginExist())
            {
                Status = ViewModelClientStatus.LoginFailed;
                this.DeleteLogin();
                throw new ChatClientException("本地认证数据已失效，请重新登录！如果您已在其它设备上重设密码，请使用新密码登录。");
            }
            //刷新数据保存目录
            CurrentUserDataDirectory = GetUserDataDirectory();
            System.Threading.ManualResetEvent finishevent = new System.Threading.ManualResetEvent(false);
            Exception ex = null;
            this.ConnectionQueue.Post(new ConnectionCommand { Cmd = ConnectionCommandType.Connect, FinishCallBack = e => { ex = e; finishevent.Set(); } });
            finishevent.WaitOne();
            finishevent.Dispose();
            //假如登录验证失败，是表示密码失效，本地自动登录认证需要删除，需要重新验证
            {
                if (ex != null)
                {
                    // 抛出异常
                    if (ex is ChatClientException)
                    {
                        this.CumulativeConnectFail++;
                        var chatclientexception = ex as ChatClientException;
                        if (chatclientexception.HResult == (int)ChatClientError.LoginVerifyFailed)
                        {
                            this.Status = ViewModelClientStatus.LoginFailed;
                            this.DeleteLogin();
                        }
                        else
                        {
                            this.StatusMessage = chatclientexception.Message;
                            this.Status = ViewModelClientStatus.LoginFailedWithMessage;
                        }
                    }
                    else if (ex is Exception)
                    {
                        Exception e = ex;
                        this.StatusMessage = e.Message;
                        this.Status = ViewModelClientStatus.LoginFailedWithMessage;
                    }
                    this.FireEvent(ViewModelEventType.Error, null);
                    throw ex;
                }
                // 登录成功 尝试重新发送和接受文件
                ResumeSending();

                // The migration runs on the thread pool without being awaited, so Connect returns
                // before it finishes.
                Task.Run(this.MigrateUserFigures);
            }
        }
    }
}

/*
 * Keeps the local SQLite cache in step with server calls for session preferences, profiles,
 * contacts, group chats, schools and classes, and builds the schema for a new database. Many
 * writes first call the server through WebApis or AccessPointClient with Uid and SessionKey, then
 * write through the shared _sqliteConnection, so a server exception stops the method before
 * anything local changes. Session preference writes read the existing row through
 * GetSessionPreferences and rewrite it whole with InsertOrReplace, carrying over the fields not
 * being changed. Many database steps are wrapped in a Polly policy that retries a SQLiteException
 * up to three more times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AccessPoint.API.Models;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient.Common;
using Bellanex.ChatClient.Database;
using Bellanex.ChatClient.VM;
using Bellanex.Common.Messaging;
using Bellanex.Interfaces;
using Bellanex.Models.Common;
using Bellanex.RestClient.Core;
using NLog;
using Polly;
using SQLite;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient : IDisposable, IDYHCredentialProvider
    {
        /// <summary>
        /// Sends the mute flag to the server as byte 1 or 0. Then it creates the local preference
        /// row, or rewrites it with only IsMuted changed. A new row gets no preferred name and
        /// ShowFrom false.
        /// </summary>
        public void MuteSession(long sessionId, UidType sessionType, bool mute = true)
        {
            WebApis.UserFigureSetUserMuted(sessionId, sessionType, mute ? (byte)1 : (byte)0, Uid, SessionKey);

            var sessionPreferences = GetSessionPreferences(sessionType, sessionId);
            if (sessionPreferences is null)
            {
                _sqliteConnection.InsertOrReplace(new SessionPreferences
                {
                    SessionType     = sessionType,
                    SessionId       = sessionId,
                    PreferredName   = null,
                    IsMuted         = mute,
                    ShowFrom = false
                });
            }
            else
            {
                _sqliteConnection.InsertOrReplace(new SessionPreferences
                {
                    SessionType = sessionPreferences.SessionType,
                    SessionId    = sessionPreferences.SessionId,
                    PreferredName = sessionPreferences.PreferredName,
                    IsMuted      = mute,
                    ShowFrom    = sessionPreferences.ShowFrom
                });
            }

            // Passes !mute, so muting passes false and unmuting passes true. The session type goes
            // as its int value.
            SetHighlight(sessionId, (int)sessionType, !mute);
        }
        /// <summary>
        /// Takes the same path with mute false, so 0 goes to the server and true goes to
        /// SetHighlight.
        /// </summary>
        public void UnmuteSession(long sessionId, UidType sessionType)
        {
            MuteSession(sessionId, sessionType, false);
        }
        /// <summary>
        /// Stores the remark name on the server first. It then writes the name locally and keeps
        /// the IsMuted and ShowFrom values of an existing row. A new row starts unmuted with
        /// ShowFrom false.
        /// </summary>
        public void RemarkSession(long sessionId, UidType sessionType, string name)
        {
            WebApis.SetUserRemarkName(sessionId, sessionType, name, Uid, SessionKey);

            var sessionPreferences = GetSessionPreferences(sessionType, sessionId);
            if (sessionPreferences is null)
            {
                _sqliteConnection.InsertOrReplace(new SessionPreferences
                {
                    SessionType     = sessionType,
                    SessionId       = sessionId,
                    PreferredName   = name,
                    ShowFrom    = false,
                    IsMuted      = false
                });
            }
            else
            {
                _sqliteConnection.InsertOrReplace(new SessionPreferences
                {
                    SessionType = sessionPreferences.SessionType,
                    SessionId    = sessionPreferences.SessionId,
                    PreferredName = name,
                    ShowFrom    = sessionPreferences.ShowFrom,
                    IsMuted      = sessionPreferences.IsMuted
                });
            }

            // Runs only after both writes succeed. The type is narrowed to a byte here.
            RemarkNameChangedForHomePage(sessionId, (byte) sessionType);
        }
        
        /// <summary>
        /// Reads only local caches, so an id that is not cached returns null. Any type other than
        /// User, GroupChat and Zhihui also returns null.
        /// </summary>
        public string GetSessionAvatar(long id, UidType type)
        {
            switch (type)
            {
                case UidType.User:
                    var userInfo = GetUserInfoFromLocalCache(id);
                    return userInfo?.AvatarUri;
                case UidType.GroupChat:
                    var chatGroupInfo = GetChatGroupInfoFromLocalCache(id);
                    return chatGroupInfo?.Avatar;
                // A Zhihui session has no avatar of its own. Its announcement's ChatId leads to a
                // cached group, and that group's avatar is returned.
                case UidType.Zhihui:
                    var announcementInfo = GetAnnouncementById(id);
                    // The empty property pattern matches only a non-null ChatId and binds its
                    // value to cid. A missing announcement or a null ChatId falls through to null.
                    if (announcementInfo?.ChatId is {} cid)
                    {
                        var groupInfo = GetChatGroupInfoFromLocalCache(cid);
                        return groupInfo?.Avatar;
                    }
                    return null;
            }

            return null;
        }

        /// <summary>
        /// DatabaseMigration.CurrentRelease is written both as the SQLite user_version and as
        /// Release in DatabaseProperties below.
        /// </summary>
        private void InitTables()
        {
            // The version is stamped before the tables are created, and the same value is stored
            // again in the DatabaseProperties row below.
            _sqliteConnection.SetUserVersion(DatabaseMigration.CurrentRelease);

            // sqlite-net CreateTable creates each table only when it does not already exist.
            _sqliteConnection.CreateTable<HomePageItem>();
            _sqliteConnection.CreateTable<SQLiteChatMessage>();
            _sqliteConnection.CreateTable<ContactItem>();
            _sqliteConnection.CreateTable<PromptNum>();
            _sqliteConnection.CreateTable<AddFriendsRequest>();
            _sqliteConnection.CreateTable<UserInfo>();
            _sqliteConnection.CreateTable<MessageSequence>();
            _sqliteConnection.CreateTable<SendingQueue>();
            _sqliteConnection.CreateTable<School>();
            _sqliteConnection.CreateTable<ChatGroupInfo>();
            _sqliteConnection.CreateTable<Draft>();
            _sqliteConnection.CreateTable<ZhihuiInfo>();
            _sqliteConnection.CreateTable<AnnouncementUserResponse>();
            _sqliteConnection.CreateTable<GroupMember>();
            _sqliteConnection.CreateTable<DatabaseProperties>();
            _sqliteConnection.CreateTable<SessionPreferences>();
            _sqliteConnection.CreateTable<AccountPreferences>();

            // 初始化homepage的知会类型
            _sqliteConnection.Insert(new HomePageItem
            {
                Type = (int)HomeItemType.YaoqunzhihuiList, // 知会
                TypedID     = -1,
                Title       = "知会",
                Content     = "您收到的知会将被收集到这里",
                IsScoreHighlight = true,

                UpdateTime = DateTime.Now.ToFileTimeUtc()
            });

            // Database holds the current time as a UTC FILETIME tick count. The Contacts and
            // Schools counters start at 0.
            _sqliteConnection.Insert(new DatabaseProperties
            {
                Release = DatabaseMigration.CurrentRelease,
                Database = DateTime.Now.ToFileTimeUtc(),
                Contacts = 0,
                Schools = 0
            });
        }

        /// <summary>
        /// Upserts by primary key with retries. It returns the same instance it was given.
        /// </summary>
        public ZhihuiInfo SaveAnnouncement(ZhihuiInfo zhihui)
        {
            Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.InsertOrReplace(zhihui));
            return zhihui;
        }

        /// <summary>
        /// Save a group chat to local database.
        /// </summary>
        private ChatGroupInfo SaveGroupChat(APIGroupChatInfo group)
        {
            // Only the lookup-or-create step runs inside this retry. A newly created ChatGroupInfo
            // carries just the GID.
            var groupChatInfo = Policy.Handle<SQLiteException>().Retry(3).Execute<ChatGroupInfo>(() =>
            {
                var groupInfo = _sqliteConnection.Find<ChatGroupInfo>(group.GID);
                if (groupInfo == null)
                {
                    groupInfo = new ChatGroupInfo();
                    groupInfo.GID = group.GID;
                }

                return groupInfo;
            });

            // Server values overwrite the cached ones. Fields not assigned here keep their stored
            // values, because an existing row is reused rather than replaced by a fresh object.
            groupChatInfo.Avatar        = group.Avatar;
            groupChatInfo.ChatGroupType = group.ChatGroupType;
            groupChatInfo.OriginalName  = group.Name;
            groupChatInfo.School_Class_ID = group.School_Class_ID;
            groupChatInfo.School_ID = group.School_ID;
            groupChatInfo.ZhihuiId      = group.ZhiHui_ID;
            // Version is the current time as a FILETIME tick count, so a later save records a
            // larger version. Status is reset to OK on every save.
            groupChatInfo.Version       = DateTime.UtcNow.ToFileTime();
            groupChatInfo.Status        = ChatGroupStatus.OK;

            Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.InsertOrReplace(groupChatInfo));

            return groupChatInfo;
        }

        /// <summary>
        /// Update matches the row by primary key. A group that is not yet stored is therefore not
        /// added by this overload.
        /// </summary>
        public void SaveGroupChat(ChatGroupInfo group)
        {
            Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.Update(group));
        }

        public void SaveGroupChatMembers(long gid, List<APIUserInfo> users)
        {
            // All members are upserted in one transaction, so a failure rolls back the whole batch
            // and the retry reruns it. Stored members missing from users are left in place.
            // IsAdmin is true only when the API value is exactly 1.
            Policy.Handle<SQLiteException>().Retry(3).Execute(() =>
                _sqliteConnection.RunInTransaction(() =>
                {
                    foreach (var member in users.Select(x => new GroupMember
                    {
                        Gid         = gid,
                        Uid         = x.Uid,
                        IsAdmin     = x.IsAdmin == 1,
                        Nickname    = x.NickNameInGroupChat
                    }))
                    {
                        _sqliteConnection.InsertOrReplace(member);
                    }
                }));
        }

        /// <summary>
        /// Dispose runs first so the connection is released before the file is deleted. Each step
        /// swallows its own exceptions, so a failed Dispose does not stop the delete and a failed
        /// delete raises nothing.
        /// </summary>
        public void DeleteDbFile()
        {
            try
            {
                Dispose();
            }
            catch
            {
            }

            try
            {
                File.Delete(Path.Combine(_platformInfo.GetRootFolder(), "UD", CurrentUserDataDirectory, "vm.db"));
            }
            catch
            {
            }
        }

        #region User Methods

        #region Server tasks

        /// <summary>
        /// The body has no await, so it runs synchronously on the caller's thread. Cancellation is
        /// checked once, after the server call and before any local write.
        /// </summary>
        public async Task FetchUserInfo(CancellationToken cancellation = default)
        {
            var user = WebApis.GetMyUserInfo(Uid, SessionKey);

            cancellation.ThrowIfCancellationRequested();

            var me = UserInfo.FromWebResponse(user);

            Policy.Handle<SQLiteException>().Retry(3).Execute(() => _sqliteConnection.InsertOrReplace(me));

            var accountPreferences = new AccountPreferences
            {
                UserId = Uid
            };

            // A null StoreOptions becomes 0 before the cast.
            accountPreferences.StoreVisibility = (StoreVisibility) (user.StoreOptions ?? default);

            // Account preferences are kept as a single row: every row is deleted, then the new one
            // is inserted, and both steps share one retry.
            Policy.Handle<SQLiteException>().Retry(3).Execute(() =>
            {
                _sqliteConnection.DeleteAll<AccountPreferences>();
                _sqliteConnection.Insert(accountPreferences);
            });

            // Raised only after the profile and preference writes have completed.
            StoreVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #endregion

        /// <summary>
        /// Picks a name in priority order. The remark name comes first, unless originalOnly is set
        /// or uid is the current user. Then the group nickname for gid, then the cached display
        /// name, then a fixed fallback. Example: uid 5 with remark "A" and nickname "B" in gid 7
        /// returns "A", and returns "B" when originalOnly is true.
        /// </summary>
        public string GetUserDisplayName(long uid, long gid = -1, bool originalOnly = false)
        {
            if (!originalOnly && uid != Uid)
            {
                var preferences = GetSessionPreferences(UidType.User, uid);
                if (!string.IsNullOrEmpty(preferences?.PreferredName))
                {
                    return preferences.PreferredName;
                }
            }
            
            var member = GetGroupMemberInfo(gid, uid);
            if (member is not null)
            {
                var nickname = member.Nickname;
                // A nickname that is only whitespace is skipped, so the lookup moves on to the
                // cached profile.
                if (nickname is not null && !string.IsNullOrWhiteSpace(nickname))
                {
                    return nickname;
                }
            }

            var info = GetUserInfoFromLocalCache(uid);
            if (!string.IsNullOrEmpty(info?.OriginalDisplayName))
            {
                return info.OriginalDisplayName;
            }

            return "星桥用户";
        }

        #region Friend Production requests
        /// <summary>
        /// Only requests with Status 1 are counted, and the list below uses the same filter.
        /// </summary>
        public int GetPendingFriendRequestsCount()
        {
            return _sqliteConnection.Table<AddFriendsRequest>().Count(x => x.Status == 1);
        }

        public List<AddFriendsRequest> GetPendingFriendRequestsList()
        {
            return _sqliteConnection.Table<AddFriendsRequest>().Where(x => x.Status == 1).ToList();
        }
        #endregion
        #region Friends and Contacts
        /// <summary>
        /// 获取好友列表
        /// </summary>
        public List<UserInfo> GetContactsList()
        {
            // Contacts whose profile is not in the local cache are dropped, so the result can be
            // shorter than the ContactItem table.
            var contacts = _sqliteConnection.Table<ContactItem>().ToList();

            var ret = new List<UserInfo>();
            foreach (var contact in contacts)
            {
                var userInfo = GetUserInfoFromLocalCache(contact.Uid);
                if (userInfo is not null)
                {
                    ret.Add(userInfo);
                }
            }

            return ret;
        }

        public List<UserInfo> GetAvailableContactsList()
        {
            // Drops the current user and any id of 99999 or below from the cached contact list.
            return GetContactsList().Where(x => x.Uid != Uid && x.Uid > 99999).ToList();
        }

        /// <summary>
        /// An empty name, or one equal to the cached name, returns the cached profile without a
        /// server call. Otherwise the server is updated first and then the cached row. If the
        /// user's own profile is not cached yet, ChatClientException is thrown and asks the caller
        /// to try again later.
        /// </summary>
        public UserInfo ChangeAccountNickname(string name) // 修改个人昵称
        {
            var data = GetUserInfoFromLocalCache(Uid);

            if (data is not null)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return data;
                }

                if (name == data.OriginalDisplayName)
                {
                    return data;
                }
                WebApis.UpdateUserDisplayName(name, Uid, SessionKey);
                data.OriginalDisplayName = name;
                _sqliteConnection.Update(data);
                return data;
            }
            else
            {
                throw new ChatClientException("正在同步本地数据，请稍后再试。");
            }
        }

        /// <summary>
        /// 删除好友
        /// </summary>
        /// <param name="userId">用户ID</param>
        public async Task DeleteContact(long userId)
        {
            // The server delete runs first, so a failure there leaves the local data untouched.
            // Afterwards the cached profile's RouteBy is reset to 0, and false is passed to
            // UpdateRouteBy.
            await AccessPointClient.Account.DeleteUserFriendAsync(new global::AccessPoint.API.V1.Models.APIDeleteUserFriend { FriendUserID = userId });

            var info = GetUserInfoFromLocalCache(userId);
            if (info is not null)
            {
                info.RouteBy = 0L;
                _sqliteConnection.Update(info);
                UpdateRouteBy(info.Uid, false);
            }

            // Removes the contact row by primary key. This runs even when no cached profile was
            // found.
            _sqliteConnection.Delete<ContactItem>(userId);

            // Fire the Event
            FireEvent(ViewModelEventType.ContactUpdate, null);
        }

        /// <summary>
        /// Leaves the teacher unchanged when RouteBy is -1, already equals schoolId, or schoolId is
        /// 0 or negative. Otherwise it stores the new route. Example: RouteBy 0 with schoolId 12
        /// saves 12, while schoolId 0 saves nothing. teacher must not be null.
        /// </summary>
        public UserInfo AddRoutingOnTeacher(UserInfo teacher, long schoolId)
        {
            if (teacher.RouteBy == -1)
            {
                return teacher;
            }

            if (teacher.RouteBy == schoolId)
            {
                return teacher;
            }

            if (schoolId <= 0)
            {
                return teacher;
            }

            teacher.RouteBy = schoolId;
            _sqliteConnection.InsertOrReplace(teacher);

            return teacher;
        }

        /// <summary>
        /// The profile comes from the local cache. A user who is not cached passes null to the
        /// overload above.
        /// </summary>
        public UserInfo AddRoutingOnTeacher(long userId, long schoolId)
        {
            var teacher = GetUserInfoFromLocalCache(userId);

            return AddRoutingOnTeacher(teacher, schoolId);
        }

        #endregion

        public void DeleteFriendRequest(long userId)
        {
            // Deletes by primary key, which here is the requesting user's id.
            _sqliteConnection.Delete<AddFriendsRequest>(userId);
        }

        public string GetPhoneNumber(long id)
        {
            // Returns null when no contact row has this id.
            return _sqliteConnection.Find<ContactItem>(id)?.MobilePhone;
        }

        public SessionPreferences GetSessionPreferences(UidType sessionType, long sessionId)
        {
            // Returns null when no row matches both the type and the id.
            var res = _sqliteConnection.Find<SessionPreferences>(x =>
                x.SessionType == sessionType && x.SessionId == sessionId);

            return res;
        }

        public void UpdateUserCache(UserInfo user)
        {
            // Update matches by primary key, so a user who is not yet stored is not added.
            _sqliteConnection.Update(user);
        }

        /// <summary>
        /// The server creates the school and returns its id. The local record marks the current
        /// user as Administrator with no avatar.
        /// </summary>
        public School CreateSchool(string schoolName)
        {
            var schoolId = WebApis.CreateSchool(schoolName, Uid, SessionKey);

            var school = new School
            {
                SchooldID = schoolId,
                DisplayName = schoolName,
                Avatar = null,
                Roles = UserRoleInSchool.Administrator
            };

            // A failed local insert is ignored, and the school is returned either way.
            try
            {
                _sqliteConnection.Insert(school);
            }
            catch
            {
            }

            return school;
        }

        public ChatGroupInfo CreateClass(long schoolId, string className)
        {
            var response = WebApis.CreateClass(className, schoolId, Uid, SessionKey);

            // The new class's group chat is fetched by GroupChatID, with the current time as a
            // FILETIME version.
            var fetched = FetchGroup(response.GroupChatID, DateTime.UtcNow.ToFileTime());

            return fetched;
        }

        /// <summary>
        /// First tries to cache the group, ignoring any failure. With enrollAsAdmin, it adds the
        /// current user as an admin on the server, refetches the group and returns true. Otherwise
        /// it makes no server call and returns whether the cached membership shows admin rights, or
        /// false if the user is not a member.
        /// </summary>
        public bool EnrollClass(long groupId, bool enrollAsAdmin = false)
        {
            try
            {
                if (GetChatGroupInfoFromLocalCache(groupId) is null)
                {
                    FetchGroup(groupId, DateTime.UtcNow.ToFileTime());
                }
            }
            catch
            {
            }

            if (enrollAsAdmin)
            {
                WebApis.ChatGroupAddUser(groupId, Uid, true, Uid, SessionKey);
                FetchGroup(groupId, DateTime.UtcNow.ToFileTime());
                return true;
            }
            else
            {
                return GetGroupMemberInfo(groupId, Uid)?.IsAdmin ?? false;
            }
        }

        /// <summary>
        /// A schoolId of -1 runs a global search that yields at most one user. Any other value
        /// searches within that school. Both paths skip the current user. They cache unknown users
        /// without overwriting profiles that are already cached.
        /// </summary>
        public List<APIUserInfo> SearchForUsers(string keyword, long schoolId = -1)
        {
            var users = new List<APIUserInfo>();

            if (schoolId != -1)
            {
                foreach (var userInfo in WebApis.SearchUserInfo(schoolId, keyword, Uid, SessionKey))
                {
                    if (userInfo.Uid == Uid)
                    {
                        continue;
                    }

                    if (GetUserInfoFromLocalCache(userInfo.Uid) is null)
                    {
                        _sqliteConnection.InsertOrReplace(UserInfo.FromWebResponse(userInfo));
                    }

                    users.Add(userInfo);
                }
            }
            else
            {
                var apiResponseUserInfo = WebApis.SearchUserInfo(keyword, Uid, SessionKey);
                if (apiResponseUserInfo is not null && apiResponseUserInfo.Uid != Uid)
                {
                    if (GetUserInfoFromLocalCache(apiResponseUserInfo.Uid) is null)
                    {
                        _sqliteConnection.InsertOrReplace(UserInfo.FromWebResponse(apiResponseUserInfo));
                    }

                    users.Add(apiResponseUserInfo);
                }
            }

            return users;
        }

        /// <summary>
        /// For http URLs, both storage prefixes are removed (every occurrence) to leave the stored
        /// path. The result is true whenever the check call completes. Any exception is logged as a
        /// warning and gives false, including one from a null url.
        /// </summary>
        public async Task<bool> CanForwardFile(string url)
        {
            try
            {
                if (url.StartsWith("http"))
                {
                    url = url.Replace(UserFileStorage, string.Empty).Replace(UserMediaFileStorage, string.Empty);
                }

                var r = await AccessPointClient.File.CheckFileForwardStateAsync(new global::AccessPoint.API.V1.Models.APICheckFileForwardState
                {
                    PathName = url,
                    Type = 1
                });

                return true;
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Error occurred when checking for attachment validity.");
                return false;
            }
        }

        /// <summary>
        /// A single static logger shared by every instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Carries the client, the event type and an argument that may be null, as in ContactUpdate
        /// from DeleteContact.
        /// </summary>
        public delegate void EventNotification(ViewModelClient client, ViewModelEventType eventtype, object arg);
    }
}

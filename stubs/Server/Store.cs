// Stand-in for the school's servers (chat socket server and HTTP API): the state they keep,
// held in memory for one run. Users, sessions, friends, messages, groups, schools,
// announcements, files and app links live here; the HTTP routes and the chat socket act on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AccessPoint.API.Models;
using Bellanex.Interfaces;
using Newtonsoft.Json;

namespace Bellanex.StubServer
{
    /// <summary>A refusal of a request: its code, the message shown to the user and the name the v1 form sends where the client has one.</summary>
    public class ApiError : Exception
    {
        public int Code { get; }
        public string Name { get; }
        public ApiError(int code, string message, string name = null) : base(message) { Code = code; Name = name; }
    }

    public class UserAccount
    {
        public long Uid;
        public string Name;
        public string DisplayName;
        public string MobileNum;
        public byte[] PasswordHash;
        public byte[] PasswordSalt;
        public string AvatarUri;
        public byte StoreOptions;
        public long BadgeNumber;
        public Dictionary<long, FriendLink> Friends = new Dictionary<long, FriendLink>();
        // Remark name, show-name and mute flags the user set on users and groups (GetUsersFigure).
        public Dictionary<(long, UidType), APIUserFigure> Figures = new Dictionary<(long, UidType), APIUserFigure>();
        public List<APIUpdatePushInfo> PushInfo = new List<APIUpdatePushInfo>();
        // What the chat socket delivered to this user, ascending InstanceReceiveTime.
        public List<Msg> Inbox = new List<Msg>();
        public HashSet<long> DeletedMessages = new HashSet<long>();
        public HashSet<long> ReadMessages = new HashSet<long>();
    }

    public class FriendLink
    {
        public long Uid;
        public long Since;
    }

    public class FriendRequest
    {
        public long From;
        public long To;
        public string Intro;
        public long MessageId;
    }

    public class GroupMember
    {
        public long Uid;
        public bool IsAdmin;
        public string NickName;
    }

    public class ChatGroup
    {
        public long Gid;
        public long Owner;
        public string Name;
        public string Avatar;
        public ChatGroupType Type;
        public long? SchoolId;
        public long? ClassId;
        public long? ZhiHuiId;
        public bool Closed;
        public APIGroupChatSettings Settings = new APIGroupChatSettings { CouldViewMemberInfo = true, MuteUtcTime = new List<SilentTimeSpan>() };
        public Dictionary<long, GroupMember> Members = new Dictionary<long, GroupMember>();
    }

    public class School
    {
        public long Id;
        public string Name;
        public string DisplayName;
        public string Avatar;
        public byte StoreOptions;
        public bool OnlyAdminCanJoinChatGroup;
        public Dictionary<long, Bellanex.Models.Common.UserRoleInSchool> Staff = new Dictionary<long, Bellanex.Models.Common.UserRoleInSchool>();
        public Dictionary<long, string> RemarkNames = new Dictionary<long, string>();
        public List<long> Classes = new List<long>();
        public HashSet<long> FriendSchools = new HashSet<long>();
    }

    public class SchoolClass
    {
        public long Id;
        public long SchoolId;
        public string Name;
        public long GroupId;
    }

    public class Announcement
    {
        public long Id;
        public long GroupId;
        public int ContentType;
        public long Sender;
        public byte RequireConfirm;
        public string Title;
        public string Content;
        public long CreatedTime;
        public Dictionary<long, APINotificationStatusInfoItem> Receivers = new Dictionary<long, APINotificationStatusInfoItem>();
    }

    public class AppLinkEntry
    {
        public string Prefix;
        public string LinkId;
        public long TargetId;
        public long Owner;
        public long ExpireTime;
    }

    public class StoredFile
    {
        public byte Type;
        public string Path;
        public byte[] Data;
        // A video's cover, served for ?type=thumb.
        public byte[] Thumb;
        public long Owner;
        public long? ExpireTime;
    }

    /// <summary>
    /// A message as the chat socket hands it to a client (the fields of MessageForClient), plus
    /// the sender's tracking id that only the server keeps.
    /// </summary>
    public class Msg
    {
        public long InstanceReceiveTime;
        public long TimeStamp;
        public long SenderID;
        public long ReceiverID;
        public byte SenderType;
        public byte ReceiverType;
        public byte Type;
        public byte CompositedContent;
        public byte[] Content;
        [JsonIgnore] public long ClientTrackID;

        public Msg Copy() => (Msg)MemberwiseClone();
    }

    public partial class Store
    {
        public readonly object Sync = new object();
        long _nextId = 100000;
        long _lastReceiveTime;

        public readonly Dictionary<long, UserAccount> Users = new Dictionary<long, UserAccount>();
        public readonly Dictionary<string, long> Sessions = new Dictionary<string, long>();
        public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();
        public readonly Dictionary<long, ChatGroup> Groups = new Dictionary<long, ChatGroup>();
        public readonly Dictionary<long, School> Schools = new Dictionary<long, School>();
        public readonly Dictionary<long, SchoolClass> Classes = new Dictionary<long, SchoolClass>();
        public readonly Dictionary<long, Announcement> Announcements = new Dictionary<long, Announcement>();
        public readonly Dictionary<string, AppLinkEntry> AppLinks = new Dictionary<string, AppLinkEntry>();
        // Objects of the file store, keyed "{area}/{path}" (area: file, media, avatar, oss bucket).
        public readonly Dictionary<string, StoredFile> Blobs = new Dictionary<string, StoredFile>();
        // Every message posted by a user, by InstanceReceiveTime (history and message lookups).
        public readonly SortedDictionary<long, Msg> Messages = new SortedDictionary<long, Msg>();
        // Codes the captcha images show, by captcha guid.
        public readonly Dictionary<string, string> Captchas = new Dictionary<string, string>();
        // Codes the SMS gateway "sent", by mobile number, in the order sent.
        public readonly Dictionary<string, List<string>> SentSms = new Dictionary<string, List<string>>();
        public readonly List<string> ErrorReports = new List<string>();

        /// <summary>Set by the chat socket: hands a message to every connected device of a user.</summary>
        public Action<long, Msg> Push;

        /// <summary>The support account (the app's 联系客服 chat): any user may write to it; it receives and, having no password, writes nothing back.</summary>
        public const long SupportUid = 1000;

        public Store()
        {
            Users[SupportUid] = new UserAccount { Uid = SupportUid, Name = "support", DisplayName = "客服", PasswordSalt = new byte[16], PasswordHash = new byte[32] };
        }

        public long NewId() => ++_nextId;

        /// <summary>Unique, ascending receive times in file-time units (UTC).</summary>
        public long NextReceiveTime()
        {
            var now = DateTime.UtcNow.ToFileTimeUtc();
            _lastReceiveTime = Math.Max(now, _lastReceiveTime + 1);
            return _lastReceiveTime;
        }

        public static string Digits(int count)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append((char)('0' + RandomNumberGenerator.GetInt32(10)));
            return sb.ToString();
        }

        #region accounts

        public static byte[] HashPassword(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? ""), salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        public UserAccount FindUser(string nameOrMobile)
        {
            if (string.IsNullOrWhiteSpace(nameOrMobile)) return null;
            return Users.Values.FirstOrDefault(u => string.Equals(u.Name, nameOrMobile, StringComparison.OrdinalIgnoreCase))
                ?? Users.Values.FirstOrDefault(u => u.MobileNum == nameOrMobile);
        }

        public UserAccount GetUser(long uid)
        {
            if (!Users.TryGetValue(uid, out var u)) throw new ApiError(404, "用户不存在");
            return u;
        }

        /// <summary>The user whose name (or mobile number) and password match, else null.</summary>
        public UserAccount CheckLogin(string nameOrMobile, string password)
        {
            var u = FindUser(nameOrMobile);
            if (u == null || password == null) return null;
            return CryptographicOperations.FixedTimeEquals(HashPassword(password, u.PasswordSalt), u.PasswordHash) ? u : null;
        }

        public byte[] NewSession(long uid)
        {
            var key = RandomNumberGenerator.GetBytes(16);
            Sessions[Convert.ToBase64String(key)] = uid;
            return key;
        }

        /// <summary>The user that the id and Base64 session key headers name, else null.</summary>
        public UserAccount Authenticate(string uidText, string sessionKey)
        {
            if (!long.TryParse(uidText, out var uid) || string.IsNullOrEmpty(sessionKey)) return null;
            if (!Sessions.TryGetValue(sessionKey, out var owner) || owner != uid) return null;
            return Users.TryGetValue(uid, out var u) ? u : null;
        }

        public byte[] CaptchaFor(string guid, out string code)
        {
            code = Digits(4);
            Captchas[guid ?? ""] = code;
            return Images.Captcha(code);
        }

        /// <summary>A captcha answers once: it is removed whether it matched or not.</summary>
        public void CheckCaptcha(string guid, string value)
        {
            if (guid == null || !Captchas.TryGetValue(guid, out var code))
                throw new ApiError(1, "验证码已过期，请刷新", "SendVerifyCodeFailed");
            Captchas.Remove(guid);
            if (code != value) throw new ApiError(1, "验证码不正确", "SendVerifyCodeFailed");
        }

        /// <summary>The SMS gateway: the code goes to the console and is kept for the test's own read-back.</summary>
        public void SendSms(string mobile, string text, string code)
        {
            if (!SentSms.TryGetValue(mobile, out var list)) SentSms[mobile] = list = new List<string>();
            list.Add(code);
            Console.WriteLine($"[SMS to {mobile}] {text}");
        }

        public void CheckSmsCode(string mobile, string code)
        {
            if (mobile == null || !SentSms.TryGetValue(mobile, out var list) || list.Count == 0 || list[list.Count - 1] != code)
                throw new ApiError(2, "手机验证码不正确");
            list.Clear();
        }

        public UserAccount Register(string name, string mobile, string password, string displayName)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ApiError(3, "请输入用户名");
            if (string.IsNullOrEmpty(password)) throw new ApiError(3, "请输入密码");
            if (FindUser(name) != null || Users.Values.Any(u => u.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                throw new ApiError(4, "用户名已被注册");
            if (Users.Values.Any(u => u.MobileNum == mobile)) throw new ApiError(4, "手机号已被注册");
            var salt = RandomNumberGenerator.GetBytes(16);
            var user = new UserAccount
            {
                Uid = NewId(),
                Name = name,
                DisplayName = displayName ?? name,
                MobileNum = mobile,
                PasswordSalt = salt,
                PasswordHash = HashPassword(password, salt)
            };
            Users[user.Uid] = user;
            return user;
        }

        public void SetPassword(UserAccount u, string password)
        {
            if (string.IsNullOrEmpty(password)) throw new ApiError(3, "请输入密码");
            u.PasswordSalt = RandomNumberGenerator.GetBytes(16);
            u.PasswordHash = HashPassword(password, u.PasswordSalt);
        }

        public APIUserInfo UserInfo(UserAccount u, long? inGroup = null)
        {
            string nick = null;
            byte isAdmin = 0;
            if (inGroup.HasValue && Groups.TryGetValue(inGroup.Value, out var g) && g.Members.TryGetValue(u.Uid, out var m))
            {
                nick = m.NickName;
                isAdmin = (byte)(m.IsAdmin ? 1 : 0);
            }
            return new APIUserInfo
            {
                Uid = u.Uid,
                Name = u.Name,
                DisplayName = u.DisplayName,
                AvatarUri = u.AvatarUri,
                NickNameInGroupChat = nick,
                MobileNum = u.MobileNum,
                IsAdmin = isAdmin,
                StoreOptions = u.StoreOptions
            };
        }

        public bool AreFriends(long a, long b) => Users.TryGetValue(a, out var u) && u.Friends.ContainsKey(b);

        #endregion

        #region messages

        /// <summary>
        /// Stores a copy in the user's inbox and hands it to the user's connected devices.
        /// </summary>
        public void Deliver(long uid, Msg m)
        {
            if (!Users.TryGetValue(uid, out var u)) return;
            u.Inbox.Add(m);
            Push?.Invoke(uid, m);
        }

        /// <summary>A system notification (Type, SubType, Prompt) from sender to receiver, delivered to each of "to".</summary>
        public Msg Notify(IEnumerable<long> to, long senderId, UidType senderType, long receiverId, UidType receiverType, long type, long subType, string prompt)
        {
            var m = new Msg
            {
                InstanceReceiveTime = NextReceiveTime(),
                SenderID = senderId,
                SenderType = (byte)senderType,
                ReceiverID = receiverId,
                ReceiverType = (byte)receiverType,
                Type = Wire.SystemNotification,
                Content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new SystemNotificationMessage { Type = type, SubType = subType, Prompt = prompt }))
            };
            m.TimeStamp = m.InstanceReceiveTime;
            foreach (var uid in to.Distinct().ToList()) Deliver(uid, m.Copy());
            return m;
        }

        /// <summary>Messages of one user's inbox in (lower, upper], ascending; upper &lt;= 0 means all.</summary>
        public List<Msg> InboxRange(long uid, long lower, long upper, int max)
        {
            var u = GetUser(uid);
            return u.Inbox.Where(m => m.InstanceReceiveTime > lower && (upper <= 0 || m.InstanceReceiveTime <= upper)
                                      && !u.DeletedMessages.Contains(m.InstanceReceiveTime))
                          .Take(max).ToList();
        }

        /// <summary>Whether the user took part in a posted message: sender, receiver or member of its group.</summary>
        public bool CanSee(long uid, Msg m)
        {
            if (m.ReceiverType == (byte)UidType.GroupChat)
                return m.SenderID == uid || (Groups.TryGetValue(m.ReceiverID, out var g) && g.Members.ContainsKey(uid));
            return m.SenderID == uid || m.ReceiverID == uid;
        }

        #endregion
    }

    /// <summary>The JSON text form used on both APIs (Newtonsoft, as the client reads it).</summary>
    public static class Json
    {
        public static string Write(object o) => JsonConvert.SerializeObject(o);
        public static T Read<T>(string text) => string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text);
    }
}

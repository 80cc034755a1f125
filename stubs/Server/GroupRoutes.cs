// Stand-in for the school's HTTP API: group chats (api/GroupChat/... and /api/v1.0/ChatGroup/...),
// their members, settings, avatars and QR links. Member changes are told to the members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.Interfaces;

namespace Bellanex.StubServer
{
    public static class GroupRoutes
    {
        public static void Map(Http http, Store s, ServerHandle server)
        {
            http.Legacy("api/GroupChat/Create", c =>
            {
                var req = c.Arg<APICreateGroupChat>();
                if (string.IsNullOrWhiteSpace(req.Name)) throw new ApiError(20, "请输入群聊名称");
                var g = s.CreateGroup(c.Me.Uid, req.Name, (ChatGroupType)(req.GroupChatType == 0 ? (int)ChatGroupType.ChatGroup_Public : req.GroupChatType),
                    req.SchoolID == 0 ? (long?)null : req.SchoolID, req.SchoolClassID == 0 ? (long?)null : req.SchoolClassID);
                foreach (var item in req.Members ?? new List<APICreateGroupChatItem>())
                {
                    if (item.UidType == (byte)UidType.GroupChat && s.Groups.TryGetValue(item.Uid, out var from) && from.Members.ContainsKey(c.Me.Uid))
                        foreach (var uid in from.Members.Keys) s.AddMember(g, uid, false);
                    else if (item.UidType == (byte)UidType.User && s.Users.ContainsKey(item.Uid))
                        s.AddMember(g, item.Uid, item.IsAdmin);
                }
                // The creator's client fetches the new group itself; the members hear of it.
                s.GroupPrompt(g, c.Me.Uid, Notices.GroupCreated, "", g.Members.Keys.Where(uid => uid != c.Me.Uid).ToList());
                return g.Gid;
            });
            http.Legacy("api/Account/GetChatGroupList", c => s.Groups.Values.Where(g => !g.Closed && g.Members.ContainsKey(c.Me.Uid)).Select(g => g.Gid).ToList());
            http.Legacy("api/GroupChat/GetInfo", c => s.GroupInfo(Member(s, c, long.Parse(c.Arg<string>()))));
            http.V1("POST", "ChatGroup/GetInfo", c => s.GroupInfo(Member(s, c, c.Arg<APIGetChatGroupInfo>().GroupID)));
            http.Legacy("api/GroupChat/GetSetting", c => Member(s, c, long.Parse(c.Arg<string>())).Settings);

            http.Legacy("api/GroupChat/AddUser", c =>
            {
                var req = c.Arg<APIAddUserInGroupChat>();
                AddUser(s, c, req.GroupID, req.UserID, req.JoinType == 1);
                return null;
            });
            http.V1("POST", "ChatGroup/AddUser", c =>
            {
                var req = c.Arg<APIAddUserToChatGroup>();
                var uid = req.UserID != 0 ? req.UserID : (s.FindUser(req.RelationshipViaStr)?.Uid ?? throw new ApiError(9, "用户不存在"));
                AddUser(s, c, req.GroupID, uid, req.JoinType == 1);
                if (!string.IsNullOrEmpty(req.RemarkName)) s.Groups[req.GroupID].Members[uid].NickName = req.RemarkName;
                return null;
            });
            http.Legacy("api/GroupChat/RemoveUser", c =>
            {
                var req = c.Arg<APIRemoveUserInGroupChat>();
                var g = Member(s, c, req.GroupID);
                if (req.UserID != c.Me.Uid) Admin(g, c);
                s.RemoveMember(g, req.UserID, c.Me.Uid);
                return null;
            });
            http.V1("POST", "ChatGroup/ChangeUserPermission", c =>
            {
                var req = c.Arg<APIChangeChatGroupUserPermission>();
                var g = Member(s, c, req.GroupID);
                Admin(g, c);
                if (!g.Members.TryGetValue(req.UserID, out var m)) throw new ApiError(21, "对方不在此群聊中");
                m.IsAdmin = req.IsAdmin;
                s.GroupPrompt(g, c.Me.Uid, Notices.GroupChanged, "");
                return null;
            });

            http.Legacy("api/GroupChat/SetUserNickName", c =>
            {
                var req = c.Arg<APIChatGroupSetUserDisplayName>();
                var g = Member(s, c, req.Gid);
                g.Members[c.Me.Uid].NickName = req.DisplayName;
                s.Notify(g.Members.Keys, g.Gid, UidType.GroupChat, g.Gid, UidType.GroupChat, (long)SystemNotificationType.StatusUpdated, Notices.GroupMemberListUpdated, g.Gid.ToString());
                return null;
            });
            http.Legacy("api/GroupChat/SetDisplayName", c =>
            {
                var req = c.Arg<APIChatGroupSetDisplayName>();
                if (string.IsNullOrWhiteSpace(req.DisplayName)) throw new ApiError(20, "请输入群聊名称");
                var g = Member(s, c, req.Gid);
                Admin(g, c);
                g.Name = req.DisplayName;
                s.GroupPrompt(g, c.Me.Uid, Notices.GroupNameChanged, $"群聊名称已改为\"{g.Name}\"");
                return null;
            });
            Setting(http, s, "api/GroupChat/UpdateMuteSetting", (c, g) =>
            {
                var req = c.Arg<APIChatGroupUpdateMute>();
                g.Settings.MuteButAdmin = req.MuteButAdmin;
                g.Settings.MuteUtcTime = (req.MuteUtcTime ?? new List<Tuple<int, int>>()).Select(t => new SilentTimeSpan { FromMillisecond = t.Item1, ToMillisecond = t.Item2 }).ToList();
            }, c => c.Arg<APIChatGroupUpdateMute>().Gid);
            Setting(http, s, "api/GroupChat/UpdateRejectSetting", (c, g) => g.Settings.RejectButAdmin = c.Arg<APIChatGroupUpdateReject>().RejectButAdmin, c => c.Arg<APIChatGroupUpdateReject>().Gid);
            Setting(http, s, "api/GroupChat/UpdateAddUserPolicy", (c, g) => g.Settings.AddUserPolicy = c.Arg<APIChatGroupUpdateAddUserPolicy>().AddUserPolicy, c => c.Arg<APIChatGroupUpdateAddUserPolicy>().Gid);
            Setting(http, s, "api/GroupChat/ChangeMemberInvisible", (c, g) => g.Settings.MemberInvisible = c.Arg<APIChatGroupMemVisible>().MemberInvisible, c => c.Arg<APIChatGroupMemVisible>().Gid);
            Setting(http, s, "api/GroupChat/ChangeCouldViewMemberInfo", (c, g) => g.Settings.CouldViewMemberInfo = !c.Arg<APIChatGroupViewMemberInfo>().CouldNotViewMemberInfo, c => c.Arg<APIChatGroupViewMemberInfo>().Gid);

            http.Legacy("api/Avatar/GroupChat/{gid}/{uid}", c =>
            {
                var g = Member(s, c, long.Parse(c.Route("gid")));
                var path = $"g{g.Gid}/{Guid.NewGuid():N}{Path.GetExtension(c.File?.FileName ?? "")}";
                s.Blobs["media/" + path] = new StoredFile { Path = path, Data = c.FileBytes(), Owner = c.Me.Uid };
                g.Avatar = server.MediaUri(path);
                s.GroupPrompt(g, c.Me.Uid, Notices.GroupChanged, "");
                return new APIAvatarInfo { AvatarUri = g.Avatar };
            });

            http.V1("GET", "ChatGroup/GetQRCodeLink/{gid}", c => s.NewAppLink("g", Member(s, c, long.Parse(c.Route("gid"))).Gid, c.Me.Uid).AppLink);
            http.V1("GET", "ChatGroup/GetQRCodeLink2/{gid}", c => s.NewAppLink("g", Member(s, c, long.Parse(c.Route("gid"))).Gid, c.Me.Uid));
            http.V1("POST", "ChatGroup/JoinGroupByAppLink", c =>
            {
                var req = c.Arg<APIJoinGroupByAppLink>();
                var link = s.ResolveAppLink("g", req.LinkID);
                if (link.TargetId != req.ChatGroupID || !s.Groups.TryGetValue(link.TargetId, out var g) || g.Closed)
                    throw new ApiError(22, "群聊不存在或无法加入");
                if (!g.Members.ContainsKey(c.Me.Uid))
                {
                    if (g.Settings.AddUserPolicy == 1 && !(g.Members.TryGetValue(link.Owner, out var owner) && owner.IsAdmin))
                        throw new ApiError(23, "只有管理员可以邀请新成员", "NoPermission");
                    s.AddMember(g, c.Me.Uid, false);
                    s.MemberChange(g, c.Me.Uid, ChatGroupMemberChangeType.UserJoined, new List<long> { c.Me.Uid }, link.Owner);
                }
                return new APIGroupChatBasicInfo { GID = g.Gid, Name = g.Name, Avatar = g.Avatar };
            });
        }

        static void Setting(Http http, Store s, string path, Action<Call, ChatGroup> change, Func<Call, long> gid)
        {
            http.Legacy(path, c =>
            {
                var g = Member(s, c, gid(c));
                Admin(g, c);
                change(c, g);
                s.GroupPrompt(g, c.Me.Uid, Notices.GroupChanged, "");
                return null;
            });
        }

        static void AddUser(Store s, Call c, long gid, long uid, bool asAdmin)
        {
            if (!s.Groups.TryGetValue(gid, out var g) || g.Closed) throw new ApiError(15, "群聊不存在");
            if (uid == c.Me.Uid && !g.Members.ContainsKey(uid) && g.SchoolId.HasValue && s.Schools.TryGetValue(g.SchoolId.Value, out var school)
                && school.Staff.TryGetValue(uid, out var roles))
            {
                // A teacher enrolls in a group of the school; a restricted school lets only its admins.
                if (school.OnlyAdminCanJoinChatGroup && !roles.HasFlag(Bellanex.Models.Common.UserRoleInSchool.Administrator))
                    throw new ApiError(26, "只有学校管理员可以加入班级", "NoPermission");
            }
            else
            {
                g = Member(s, c, gid);
                if (g.Settings.AddUserPolicy == 1 || asAdmin) Admin(g, c);
            }
            s.GetUser(uid);
            if (g.Members.ContainsKey(uid)) throw new ApiError(24, "对方已在群聊中");
            s.AddMember(g, uid, asAdmin);
            s.MemberChange(g, c.Me.Uid, ChatGroupMemberChangeType.UserJoined, new List<long> { uid });
        }

        /// <summary>The group, when the caller is one of its members.</summary>
        public static ChatGroup Member(Store s, Call c, long gid)
        {
            if (!s.Groups.TryGetValue(gid, out var g) || g.Closed) throw new ApiError(15, "群聊不存在");
            if (!g.Members.ContainsKey(c.Me.Uid)) throw new ApiError(7, "您不在此群聊中");
            return g;
        }

        public static void Admin(ChatGroup g, Call c)
        {
            if (!g.Members[c.Me.Uid].IsAdmin) throw new ApiError(25, "只有管理员可以进行此操作", "NoPermission");
        }
    }

    public partial class Store
    {
        public ChatGroup CreateGroup(long owner, string name, ChatGroupType type, long? schoolId, long? classId)
        {
            var g = new ChatGroup { Gid = NewId(), Owner = owner, Name = name, Type = type, SchoolId = schoolId, ClassId = classId };
            g.Members[owner] = new GroupMember { Uid = owner, IsAdmin = true };
            Groups[g.Gid] = g;
            return g;
        }

        public void AddMember(ChatGroup g, long uid, bool isAdmin)
        {
            if (!g.Members.ContainsKey(uid)) g.Members[uid] = new GroupMember { Uid = uid, IsAdmin = isAdmin };
        }

        /// <summary>
        /// Removes a member; the others are told (UserLeaved or UserRemoved), the removed user gets
        /// a snapshot of the group (MemberRemovedFromGroup) sent by the group.
        /// </summary>
        public void RemoveMember(ChatGroup g, long uid, long by)
        {
            if (!g.Members.Remove(uid)) throw new ApiError(21, "对方不在此群聊中");
            this.MemberChange(g, by, uid == by ? ChatGroupMemberChangeType.UserLeaved : ChatGroupMemberChangeType.UserRemoved, new List<long> { uid });
            var snapshot = new APIGroupInfoSnapshot
            {
                Version = 1,
                InitialID = by,
                DisplayName = g.Name,
                AvatarUri = g.Avatar,
                ChatGroupType = (byte)g.Type,
                Settings = g.Settings,
                Members = g.Members.Keys.ToList()
            };
            Notify(new[] { uid }, g.Gid, UidType.GroupChat, uid, UidType.User, (long)SystemNotificationType.StatusUpdated, Notices.MemberRemovedFromGroup, Json.Write(snapshot));
        }

        public APIGroupChatInfo GroupInfo(ChatGroup g) => new APIGroupChatInfo
        {
            GID = g.Gid,
            Owner_User_ID = g.Owner,
            Name = g.Name,
            Avatar = g.Avatar,
            ChatGroupType = g.Type,
            School_ID = g.SchoolId,
            School_Class_ID = g.ClassId,
            ZhiHui_ID = g.ZhiHuiId,
            Settings = g.Settings
        };
    }
}

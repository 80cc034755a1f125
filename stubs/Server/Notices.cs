// Stand-in for the school's chat socket server: the system notifications it sends, with the
// type and subtype numbers that the client reads (Bellanex.Interfaces.SystemNotificationType,
// and the subtypes the client names in Bellanex.MessageTypes.SystemNotificationSubTypes).
using System.Collections.Generic;
using System.Linq;
using AccessPoint.API.Models;
using Bellanex.Interfaces;
using Bellanex.MessageTypes;

namespace Bellanex.StubServer
{
    public static class Notices
    {
        // SystemNotificationType.StatusUpdated subtypes
        public const long UserInfoUpdated = 1;
        public const long SchoolListUpdated = 2;
        public const long FriendListUpdated = 3;
        public const long GroupMemberListUpdated = 5;
        public const long MemberRemovedFromGroup = 8;
        public const long UserProfileUpdated = 10;
        public const long GroupRemoved = 11;
        public const long UserMuteStateChanged = 12;
        public const long GroupMuteStateChanged = 13;
        // SystemNotificationType.AddFriendsRequest subtypes
        public const long FriendRequestStart = 1;
        public const long FriendRequestAccepted = 2;
        // SystemNotificationType.Prompt subtypes (addressed to a group)
        public const long GroupCreated = SystemNotificationSubTypes.Prompt.Chat_Group_Created;
        // The same subtype also makes the members refetch a changed group (settings, admins, avatar).
        public const long GroupChanged = GroupCreated;
        public const long GroupNameChanged = SystemNotificationSubTypes.Prompt.Chat_Group_Name_Change;
        public const long GroupMemberChanged = SystemNotificationSubTypes.Prompt.Chat_Group_Member_Changed;
        // SystemNotificationType.MessageReadStatusUpdate subtype: Prompt "<conversation id> <type>"
        public const long ConversationRead = 2;
        // SystemNotificationType.DeleteMessage subtype: Prompt "<InstanceReceiveTime>"
        public const long DeletedByUser = 1;

        /// <summary>StatusUpdated / UserInfoUpdated about "about", sent to "to": the contact list entry changed.</summary>
        public static void ContactChanged(this Store s, long to, long about, ContactUpdateReasons reason)
        {
            var prompt = Json.Write(new ContactUpdateInfo_V1 { Reason = reason });
            s.Notify(new[] { to }, about, UidType.User, to, UidType.User, (long)SystemNotificationType.StatusUpdated, UserInfoUpdated, prompt);
        }

        /// <summary>A StatusUpdated notice to the user's own devices.</summary>
        public static void SelfStatus(this Store s, long uid, long subType, string prompt = "")
        {
            s.Notify(new[] { uid }, uid, UidType.User, uid, UidType.User, (long)SystemNotificationType.StatusUpdated, subType, prompt);
        }

        /// <summary>A Prompt addressed to the group, delivered to the given members (all members when null).</summary>
        public static void GroupPrompt(this Store s, ChatGroup g, long by, long subType, string prompt, IEnumerable<long> to = null)
        {
            s.Notify(to ?? g.Members.Keys.ToList(), by, UidType.User, g.Gid, UidType.GroupChat, (long)SystemNotificationType.Prompt, subType, prompt);
        }

        /// <summary>
        /// Tells the members, except the one who made the change (whose client updates itself),
        /// who joined or left.
        /// </summary>
        public static void MemberChange(this Store s, ChatGroup g, long by, ChatGroupMemberChangeType type, List<long> users, long? linkOwner = null)
        {
            var info = new APIChatGroupMemberChangeInfo { RequestBy = by, LinkOwner = linkOwner, Type = type, Users = users };
            s.GroupPrompt(g, by, GroupMemberChanged, Json.Write(info), g.Members.Keys.Where(uid => uid != by).ToList());
        }
    }
}

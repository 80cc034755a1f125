namespace Bellanex.Models
{
    /// <summary>TextPartParameter_V1.Type values: the UidType numbers of a user and a school.</summary>
    public enum ParameterType : long
    {
        UID = 0,
        SchoolID = 2
    }
}

namespace Bellanex.MessageTypes
{
    /// <summary>
    /// ClientControl notices go from a client to the user's other devices (badge reset). They are
    /// read there as SystemNotificationType.MessageReadStatusUpdate (UpdateReadStatus), whose
    /// number they carry.
    /// </summary>
    public static class SystemNotificationTypes
    {
        public const long ClientControl = 4;
    }

    /// <summary>
    /// Subtypes, read together with the notification type. Under StatusUpdated they keep the
    /// numbers of Bellanex.Interfaces.SystemNotificationSubTypes.StatusUpdated where one stands
    /// for the same change.
    /// </summary>
    public static class SystemNotificationSubTypes
    {
        // SystemNotificationType.StatusUpdated
        public const long UserInfoUpdated = 1;          // StatusUpdated.ContactUpdated
        public const long SchoolListUpdated = 2;        // StatusUpdated.SchoolUpdated
        public const long FriendListUpdated = 3;        // StatusUpdated.UserFigureUpdated
        public const long GroupMemberListUpdated = 5;   // StatusUpdated.ChatGroup_Member_Updated
        public const long MemberRemovedFromGroup = 8;   // StatusUpdated.DeleteFromGroup
        public const long UserProfileUpdated = 10;      // StatusUpdated.MyUserInfoUpdated
        public const long GroupRemoved = 11;            // StatusUpdated.ChatGroup_Closed
        public const long UserMuteStateChanged = 12;
        public const long GroupMuteStateChanged = 13;
        public const long GroupExited = 14;

        // SystemNotificationType.AddFriendsRequest
        public const long FriendVerificationRequestStart = 1;
        public const long FriendVerificationRequestAccepted = 2;

        // SystemNotificationTypes.ClientControl; Prompt "<id> <HomeItemType>", the conversation
        // read (SubType 2 of MessageReadStatusUpdate)
        public const long BadgeNumberReset = 2;
    }
}

namespace AccessPointCommon.Enums
{
    /// <summary>
    /// The notification types a group's history holds (SystemNotificationMessage.Type, the
    /// numbers of Bellanex.Interfaces.SystemNotificationType): Remove is the refusal of a message
    /// ("clientId serverId"), Invite a prompt shown as text; the others are not shown.
    /// </summary>
    public static class GroupNotifyType
    {
        public const long Remove = 1;
        public const long JoinGroupByAppLink = 2;
        public const long ChangeDescription = 3;
        public const long ChangeUserPermission = 4;
        public const long ChangeInviteSetting = 5;
        public const long Invite = 7;
    }
}
